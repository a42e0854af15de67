/*
 * Tests model methods that read or write through Entities on SQLite: DeepCopy of contact and
 * report-collection records from a source project into a target project, default employee groups
 * made on first request, and a raw SQL statement that finds reports redrawn after a cached time.
 * The constructor opens one context, creates the schema and saves a user and both projects; every
 * helper and test works on that context, and Dispose closes it. Each copy comes back unsaved; the
 * test points it at its new owner, saves it, and reads the result back through a second context.
 */
using System;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using Gartetix.GartetixX.Data;
using SQLite.Stubs;
using Xunit;

namespace Data.Tests
{
    /// <summary>Issue 6: the model's jobs that read or write the database, on the SQLite stand-in.</summary>
    public class ModelDatabaseTests : IDisposable
    {
        private readonly string _folder = TestDataDirectory.Create("model-jobs-");
        /// <summary>
        /// One context per test instance, shared by the helpers and the DeepCopy calls, so copies
        /// see the rows the helpers have already saved.
        /// </summary>
        private readonly Entities _context;
        private readonly CurrentUserEnvironment _environment;
        /// <summary>
        /// The DeepCopy tests copy rows of _source (P1) into _target (P2).
        /// </summary>
        private readonly Project _source, _target;

        public ModelDatabaseTests()
        {
            _context = CurrentState.GetDefaultEntities(false);
            SQLiteSchemaCreator.CreateDatabase(_context);
            var lUser = _context.Users.Add(new User { UserName = "tester" });
            _source = _context.Projects.Add(new Project { ProjectShort = "P1", CreationDate = DateTime.Now });
            _target = _context.Projects.Add(new Project { ProjectShort = "P2", CreationDate = DateTime.Now });
            // Saved before the environment is built, so the user and both projects have their keys
            // when tests read ProjectID or the user id.
            _context.SaveChanges();
            // The copies name this user as their creator; the company function test checks
            // CreatedByID against it.
            _environment = new CurrentUserEnvironment { CurrentUser = lUser };
        }

        public void Dispose()
        {
            _context.Dispose();
            TestDataDirectory.Delete(_folder);
        }

        /// <summary>
        /// Stamps CreationDate here so no call site has to. It saves at once, so the returned
        /// entity already carries its generated key, which the next Add uses as a foreign key.
        /// </summary>
        private T Add<T>(T aEntity) where T : ModelBase
        {
            aEntity.CreationDate = DateTime.Now;
            _context.Set<T>().Add(aEntity);
            _context.SaveChanges();
            return aEntity;
        }

        /// <summary>Adds a copy and saves, as a caller does before it copies the next record.</summary>
        private void AddCopy<T>(T aCopy) where T : class
        {
            _context.Set<T>().Add(aCopy);
            _context.SaveChanges();
        }

        /// <summary>
        /// The company row is saved first because the employee row needs its key; both belong to
        /// aProject.
        /// </summary>
        private EmployeeProjectData AddContact(Project aProject, string aShort)
        {
            var lCompany = Add(new CompanyProjectData { ProjectID = aProject.ProjectID, CompanyShort = "C-" + aShort });
            return Add(new EmployeeProjectData { ProjectID = aProject.ProjectID, CompanyProjectDataID = lCompany.CompanyProjectDataID, EmployeeShort = aShort });
        }

        private ReportCollection AddCollection(Project aProject)
        {
            var lFolder = Add(new Folder { ProjectID = aProject.ProjectID });
            return Add(new ReportCollection { FolderID = lFolder.FolderID, CollectionShort = "RC" });
        }

        [SQLiteFact]
        public void DeepCopy_ContactRecordsIntoAnotherProject_Save()
        {
            // Function and Attribute exist only in the source project. After the copies, the
            // read-back expects exactly one of each in the target, with the same texts, and the
            // copied links point at those.
            var lFunction = Add(new Function { FunctionShort = "PL", FunctionLong = "Project lead", ProjectID = _source.ProjectID });
            var lAttribute = Add(new Gartetix.GartetixX.Data.Attribute { AttributeShort = "Trade", ProjectID = _source.ProjectID });
            var lFrom = AddContact(_source, "MM");
            // The target contact has the same short name and exists before copying; the test moves
            // each copy onto it itself.
            var lTo = AddContact(_target, "MM");
            var lCompanyFunction = Add(new CompanyFunction { CompanyProjectDataID = lFrom.CompanyProjectDataID, FunctionID = lFunction.FunctionID, IsDefault = true, SortingNumber = 3 });
            var lEmployeeFunction = Add(new EmployeeFunction { EmployeeProjectDataID = lFrom.EmployeeProjectDataID, FunctionID = lFunction.FunctionID });
            var lCompanyValue = Add(new CompanyAttributeValue { CompanyProjectDataID = lFrom.CompanyProjectDataID, AttributeID = lAttribute.AttributeID });
            var lEmployeeValue = Add(new EmployeeAttributeValue { EmployeeProjectDataID = lFrom.EmployeeProjectDataID, AttributeID = lAttribute.AttributeID, SortingNumber = 2 });
            var lGroup = Add(new EmployeeProjectDataGroup { GroupShortName = "Board", GroupLongName = "Board members", ProjectID = _source.ProjectID });
            var lMail = Add(new EmployeeProjectDataMailAddress { EmployeeProjectDataID = lFrom.EmployeeProjectDataID, Address = "mm@acme.de", IsDefault = true });
            var lPhone = Add(new EmployeeProjectDataTelephone { EmployeeProjectDataID = lFrom.EmployeeProjectDataID, Number = "+49 30-1" });

            // DeepCopy gets the target project id but returns an unsaved object still owned by the
            // source contact, so the owner id is changed before AddCopy saves it.
            var lNewCompanyFunction = CompanyFunction.DeepCopy(_environment, _context, lCompanyFunction.CompanyFunctionID, _target.ProjectID);
            lNewCompanyFunction.CompanyProjectDataID = lTo.CompanyProjectDataID;
            AddCopy(lNewCompanyFunction);
            var lNewEmployeeFunction = EmployeeFunction.DeepCopy(_environment, _context, lEmployeeFunction.EmployeeFunctionID, _target.ProjectID);
            lNewEmployeeFunction.EmployeeProjectDataID = lTo.EmployeeProjectDataID;
            AddCopy(lNewEmployeeFunction);
            var lNewCompanyValue = CompanyAttributeValue.DeepCopy(_environment, _context, lCompanyValue.CompanyAttributeValueID, _target.ProjectID);
            lNewCompanyValue.CompanyProjectDataID = lTo.CompanyProjectDataID;
            AddCopy(lNewCompanyValue);
            var lNewEmployeeValue = EmployeeAttributeValue.DeepCopy(_environment, _context, lEmployeeValue.EmployeeAttributeValueID, _target.ProjectID);
            lNewEmployeeValue.EmployeeProjectDataID = lTo.EmployeeProjectDataID;
            AddCopy(lNewEmployeeValue);
            // Group, mail address and telephone copies take no project id; the test sets the
            // copy's project or contact itself.
            var lNewGroup = EmployeeProjectDataGroup.DeepCopy(_environment, _context, lGroup.EmployeeProjectDataGroupID);
            lNewGroup.ProjectID = _target.ProjectID;
            AddCopy(lNewGroup);
            var lNewMail = EmployeeProjectDataMailAddress.DeepCopy(_environment, _context, lMail.EmployeeProjectDataMailAddressID);
            lNewMail.EmployeeProjectDataID = lTo.EmployeeProjectDataID;
            AddCopy(lNewMail);
            var lNewPhone = EmployeeProjectDataTelephone.DeepCopy(_environment, _context, lPhone.EmployeeProjectDataTelephoneID);
            lNewPhone.EmployeeProjectDataID = lTo.EmployeeProjectDataID;
            AddCopy(lNewPhone);

            // A separate context reads the rows back, so the asserts see what was stored, not
            // objects _context still tracks.
            using var lRead = CurrentState.GetDefaultEntities(false);
            Function lTargetFunction = lRead.Functions.Single(s => s.ProjectID == _target.ProjectID);
            Assert.Equal(("PL", "Project lead"), (lTargetFunction.FunctionShort, lTargetFunction.FunctionLong));
            CompanyFunction lReadCompanyFunction = lRead.CompanyFunctions.Single(s => s.CompanyProjectDataID == lTo.CompanyProjectDataID);
            // The copy keeps IsDefault and SortingNumber and records the environment's user as its
            // creator.
            Assert.Equal((lTargetFunction.FunctionID, true, 3, _environment.CurrentUserId), (lReadCompanyFunction.FunctionID, lReadCompanyFunction.IsDefault, lReadCompanyFunction.SortingNumber, lReadCompanyFunction.CreatedByID));
            Assert.Equal(lTargetFunction.FunctionID, lRead.EmployeeFunctions.Single(s => s.EmployeeProjectDataID == lTo.EmployeeProjectDataID).FunctionID);
            var lTargetAttribute = lRead.Attributes.Single(s => s.ProjectID == _target.ProjectID);
            Assert.Equal("Trade", lTargetAttribute.AttributeShort);
            Assert.Equal(lTargetAttribute.AttributeID, lRead.CompanyAttributeValues.Single(s => s.CompanyProjectDataID == lTo.CompanyProjectDataID).AttributeID);
            Assert.Equal(2, lRead.EmployeeAttributeValues.Single(s => s.EmployeeProjectDataID == lTo.EmployeeProjectDataID && s.AttributeID == lTargetAttribute.AttributeID).SortingNumber);
            Assert.Equal("Board members", lRead.EmployeeProjectDataGroups.Single(s => s.ProjectID == _target.ProjectID).GroupLongName);
            Assert.True(lRead.EmployeeProjectDataMailAddresses.Single(s => s.EmployeeProjectDataID == lTo.EmployeeProjectDataID && s.Address == "mm@acme.de").IsDefault);
            Assert.Equal("+49 30-1", lRead.EmployeeProjectDataTelephones.Single(s => s.EmployeeProjectDataID == lTo.EmployeeProjectDataID).Number);
        }

        [SQLiteFact]
        public void DeepCopy_ReportCollectionRecordsIntoAnotherProject_Save()
        {
            var lFrom = AddCollection(_source);
            var lTo = AddCollection(_target);
            // This attribute has no ProjectID, and the copied value keeps its AttributeID, so an
            // attribute not bound to a project is reused rather than copied.
            var lAttribute = Add(new Gartetix.GartetixX.Data.Attribute { AttributeShort = "Phase" });
            // Both projects hold a template of the same name, and the three default textblock
            // copies must point at the target's one; the missing-target test below throws when no
            // such template exists.
            var lSourceTemplate = Add(new TextBlockTemplate { TextBlockTemplateName = "Intro", ProjectID = _source.ProjectID });
            var lTargetTemplate = Add(new TextBlockTemplate { TextBlockTemplateName = "Intro", ProjectID = _target.ProjectID });
            // The setting's key is set to its collection's id, so setting and collection share one
            // key. That is why the copy's key is changed to the target collection and why the
            // read-back reaches it through the collection.
            var lSetting = Add(new ReportCollectionSetting { ReportCollectionSettingID = lFrom.ReportCollectionID, PrintLanguage = PrintLanguage.Italian, DateFormatForColumns = "dd.mm.yy", SortingNumber = 4 });
            var lValue = Add(new ReportCollectionAttributeValue { ReportCollectionID = lFrom.ReportCollectionID, AttributeID = lAttribute.AttributeID });
            var lText = Add(new ReportCollectionDefaultTextblock { ReportCollectionID = lFrom.ReportCollectionID, TextBlockTemplateID = lSourceTemplate.TextBlockTemplateID });
            var lAgenda = Add(new ReportCollectionDefaultAgendaTextblock { ReportCollectionID = lFrom.ReportCollectionID, TextBlockTemplateID = lSourceTemplate.TextBlockTemplateID });
            var lMailText = Add(new ReportCollectionDefaultMailTextblock { ReportCollectionID = lFrom.ReportCollectionID, TextBlockTemplateID = lSourceTemplate.TextBlockTemplateID });
            var lImage = Add(new BinaryImage { OriginalImage = new byte[] { 1, 2, 3 } });
            // The copied header image must get its own BinaryImage with the same bytes, as the
            // last two asserts check.
            var lHeaderImage = Add(new ProjectHeaderFooterImage { ProjectID = _source.ProjectID, BinaryImageID = lImage.BinaryImageID, ImagePositionIsHeaderOrFooter = HeaderOrFooter.Footer, PrintToEdge = true });

            var lNewSetting = ReportCollectionSetting.DeepCopy(_environment, _context, lSetting.ReportCollectionSettingID);
            lNewSetting.ReportCollectionSettingID = lTo.ReportCollectionID;
            AddCopy(lNewSetting);
            var lNewValue = ReportCollectionAttributeValue.DeepCopy(_environment, _context, lValue.ReportCollectionAttributeValueID, _target.ProjectID);
            lNewValue.ReportCollectionID = lTo.ReportCollectionID;
            AddCopy(lNewValue);
            var lNewText = ReportCollectionDefaultTextblock.DeepCopy(_environment, _context, lText.ReportCollectionDefaultTextblockID, _target.ProjectID);
            lNewText.ReportCollectionID = lTo.ReportCollectionID;
            AddCopy(lNewText);
            var lNewAgenda = ReportCollectionDefaultAgendaTextblock.DeepCopy(_environment, _context, lAgenda.AgendaDefaultTextblockID, _target.ProjectID);
            lNewAgenda.ReportCollectionID = lTo.ReportCollectionID;
            AddCopy(lNewAgenda);
            var lNewMailText = ReportCollectionDefaultMailTextblock.DeepCopy(_environment, _context, lMailText.ReportCollectionDefaultTextblockID, _target.ProjectID);
            lNewMailText.ReportCollectionID = lTo.ReportCollectionID;
            AddCopy(lNewMailText);
            var lNewHeaderImage = ProjectHeaderFooterImage.DeepCopy(_environment, _context, lHeaderImage.ProjectHeaderFooterImageID);
            lNewHeaderImage.ProjectID = _target.ProjectID;
            AddCopy(lNewHeaderImage);

            using var lRead = CurrentState.GetDefaultEntities(false);
            // Include loads the setting in the same query as its collection, which is found by the
            // target collection's id.
            ReportCollectionSetting lReadSetting = lRead.ReportCollections.Include(s => s.ReportCollectionSetting).Single(s => s.ReportCollectionID == lTo.ReportCollectionID).ReportCollectionSetting;
            Assert.Equal(("it", "dd.MM.yy", 4), (lReadSetting.CultureInfoForPrinting.Name, lReadSetting.DateFormatForColumns_Formatted, lReadSetting.SortingNumber));
            Assert.Equal(lAttribute.AttributeID, lRead.ReportCollectionAttributeValues.Single(s => s.ReportCollectionID == lTo.ReportCollectionID).AttributeID);
            Assert.Equal(lTargetTemplate.TextBlockTemplateID, lRead.ReportCollectionDefaultTextblocks.Single(s => s.ReportCollectionID == lTo.ReportCollectionID).TextBlockTemplateID);
            Assert.Equal(lTargetTemplate.TextBlockTemplateID, lRead.ReportCollectionDefaultAgendaTextblocks.Single(s => s.ReportCollectionID == lTo.ReportCollectionID).TextBlockTemplateID);
            Assert.Equal(lTargetTemplate.TextBlockTemplateID, lRead.ReportCollectionDefaultMailTextblocks.Single(s => s.ReportCollectionID == lTo.ReportCollectionID).TextBlockTemplateID);
            ProjectHeaderFooterImage lReadImage = lRead.ProjectHeaderFooterImages.Include(s => s.BinaryImage).Single(s => s.ProjectID == _target.ProjectID);
            Assert.Equal((HeaderOrFooter.Footer, true), (lReadImage.ImagePositionIsHeaderOrFooter, lReadImage.PrintToEdge));
            Assert.Equal(new byte[] { 1, 2, 3 }, lReadImage.BinaryImage.OriginalImage);
            // A different BinaryImageID shows the image row was duplicated, not shared between the
            // projects.
            Assert.NotEqual(lImage.BinaryImageID, lReadImage.BinaryImageID);
        }

        [SQLiteFact]
        public void DeepCopy_MissingSourcesGiveEmptyRecords_MissingTargetsThrow()
        {
            // No record has id 999; DeepCopy then returns an empty object instead of null or an
            // exception, so its properties are null.
            Assert.Null(CompanyFunction.DeepCopy(_environment, _context, 999, _target.ProjectID).Function);
            Assert.Null(EmployeeProjectDataMailAddress.DeepCopy(_environment, _context, 999).Address);
            var lDefaultGroup = EmployeeProjectDataGroup.AllEmployeeProjectDataGroup(_environment, _source.ProjectID, _context);
            Assert.Null(EmployeeProjectDataGroup.DeepCopy(_environment, _context, lDefaultGroup.EmployeeProjectDataGroupID).GroupShortName);

            // Copying a value whose attribute is archived, with the extra true argument, must
            // throw.
            var lArchived = Add(new Gartetix.GartetixX.Data.Attribute { AttributeShort = "Old", ProjectID = _source.ProjectID, IsArchived = true });
            var lContact = AddContact(_source, "XY");
            var lValue = Add(new EmployeeAttributeValue { EmployeeProjectDataID = lContact.EmployeeProjectDataID, AttributeID = lArchived.AttributeID });
            // Assert.Throws checks the exact type, so these calls must throw Exception itself, not
            // a subclass.
            Assert.Throws<Exception>(() => EmployeeAttributeValue.DeepCopy(_environment, _context, lValue.EmployeeAttributeValueID, _target.ProjectID, true));

            var lCollection = AddCollection(_source);
            // This template name exists only in the source project, so the agenda textblock has
            // nothing to point at in the target.
            var lTemplate = Add(new TextBlockTemplate { TextBlockTemplateName = "Only here", ProjectID = _source.ProjectID });
            var lText = Add(new ReportCollectionDefaultAgendaTextblock { ReportCollectionID = lCollection.ReportCollectionID, TextBlockTemplateID = lTemplate.TextBlockTemplateID });
            Assert.Throws<Exception>(() => ReportCollectionDefaultAgendaTextblock.DeepCopy(_environment, _context, lText.AgendaDefaultTextblockID, _target.ProjectID));
        }

        [SQLiteFact]
        public void DefaultGroups_AreCreatedOnce_AndBindTheirMembers()
        {
            // A report in a source collection with one contact on its participant mailing list;
            // the target contact must not turn up in the source project's groups.
            var lReport = Add(new Report { ReportCollectionID = AddCollection(_source).ReportCollectionID, ReportCode = "001" });
            var lGuest = AddContact(_source, "GG");
            var lHost = AddContact(_source, "HH");
            AddContact(_target, "TT");
            Add(new ParticipantMailingItem { ReportID = lReport.ReportID, EmployeeProjectDataID = lGuest.EmployeeProjectDataID });

            var lParticipants = EmployeeProjectDataGroup.AllParticipantsGroup(_environment, lReport.ReportID, _context);
            var lAllContacts = EmployeeProjectDataGroup.AllEmployeeProjectDataGroup(_environment, _source.ProjectID, _context);

            Assert.NotEqual(0, lParticipants.EmployeeProjectDataGroupID);
            // Asking again returns the same instance, and the count below shows that neither
            // repeated call stored a second group.
            Assert.Same(lParticipants, EmployeeProjectDataGroup.AllParticipantsGroup(_environment, lReport.ReportID, _context));
            Assert.Equal(lAllContacts.EmployeeProjectDataGroupID, EmployeeProjectDataGroup.AllEmployeeProjectDataGroup(_environment, _source.ProjectID, _context).EmployeeProjectDataGroupID);
            // Two groups: one for the report's participants and one for all contacts of the source
            // project.
            Assert.Equal(2, _context.EmployeeProjectDataGroups.Count());
            Assert.Equal(new[] { lGuest.EmployeeProjectDataID }, lParticipants.EmployeeProjectDataForDataBinding.Select(s => s.EmployeeProjectDataID));
            // Sorted here because the order of the binding list is not part of the check.
            Assert.Equal(new[] { lGuest.EmployeeProjectDataID, lHost.EmployeeProjectDataID }, lAllContacts.EmployeeProjectDataForDataBinding.Select(s => s.EmployeeProjectDataID).OrderBy(s => s));
            Assert.Equal("All participants", lParticipants.DisplayName);
            // A group with no report or project behind it binds an empty list, not null.
            Assert.Empty(new EmployeeProjectDataGroup { GroupShortName = "Board" }.EmployeeProjectDataForDataBinding);

            // For a report id with no report, the group is still created and added to the context
            // but not saved, so its key stays 0 and its state is Added. It is still unsaved in
            // _context when Dispose closes it.
            var lUnsaved = EmployeeProjectDataGroup.AllParticipantsGroup(_environment, 999, _context);
            Assert.Equal((0, EntityState.Added), (lUnsaved.EmployeeProjectDataGroupID, _context.Entry(lUnsaved).State));
        }

        [SQLiteFact]
        public void HeaderCacheStatement_FindsReportsRedrawnAfterTheCachedTime()
        {
            var lReport = Add(new Report { ReportCollectionID = AddCollection(_source).ReportCollectionID, ReportCode = "001" });
            lReport.CacheLastRedrawDate = new DateTime(2024, 5, 1);
            _context.SaveChanges();
            // Fills the first header statement's two placeholders with the report id and a quoted
            // timestamp. InvariantCulture matters because ':' in a custom format is the culture's
            // time separator.
            string Statement(DateTime aCached) => string.Format(ReportCollectionHeaderFooterImage.CacheRelevancyStatements_Header[0], lReport.ReportID, "'" + aCached.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'");

            // A cached time before the redraw date returns the report; a later cached time returns
            // nothing.
            Assert.Equal(new[] { lReport.ReportID }, _context.Database.SqlQuery<int>(Statement(new DateTime(2024, 4, 1))).ToArray());
            Assert.Empty(_context.Database.SqlQuery<int>(Statement(new DateTime(2024, 6, 1))).ToArray());
            Assert.Equal("", ReportCollectionHeaderFooterImage.CacheRelevancyStatements.Single());
        }
    }
}
