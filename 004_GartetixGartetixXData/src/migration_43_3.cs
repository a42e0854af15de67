using System;
using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;

namespace Gartetix.GartetixX.Data
{
    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed partial class migration_43_3 : DbMigration, IMigrationMetadata
    {
        #region IMigrationMetadata

        private readonly ResourceManager Resources = new(typeof(migration_43_3));

        string IMigrationMetadata.Id
        {
            get { return "202601131900015_Migration_43"; }
        }

        string IMigrationMetadata.Source
        {
            get { return null; }
        }

        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }

        #endregion

        public override void Up()
        {
            CreateTable(
                "dbo.xmsg",
                c => new
                {
                    msg_key = c.String(nullable: false, maxLength: 4000),
                    msg_section = c.String(maxLength: 4000),
                    XN_VALUE = c.String(maxLength: 4000),
                    ADDED_BY = c.Int(nullable: false),
                    ADDED_ON = c.DateTime(),
                    UPDATED_BY = c.String(maxLength: 4000),
                    UPDATED_ON = c.DateTime(),
                })
                .PrimaryKey(t => t.msg_key);
            
            CreateTable(
                "dbo.xntf",
                c => new
                {
                    mkey = c.String(maxLength: 4000),
                    msg_section = c.String(maxLength: 4000),
                    msg_value = c.String(maxLength: 4000),
                    ADDED_BY = c.Int(nullable: false),
                    ADDED_ON = c.DateTime(),
                    UPDATED_BY = c.String(maxLength: 4000),
                    UPDATED_ON = c.DateTime(),
                })
                .PrimaryKey(t => t.mkey);
            
            CreateTable(
                "dbo.xobj",
                c => new
                {
                    OBJ_ID = c.Int(nullable: false),
                    OBJ_NAME = c.String(maxLength: 4000),
                    OBJ_NOTE = c.String(maxLength: 4000),
                    ADDED_BY = c.Int(nullable: false),
                    ADDED_ON = c.DateTime(),
                    UPDATED_BY = c.String(maxLength: 4000),
                    UPDATED_ON = c.DateTime(),
                })
                .PrimaryKey(t => t.OBJ_ID);
            
            CreateTable(
                "dbo.xopr",
                c => new
                {
                    OPR_ID = c.Int(nullable: false),
                    OPR_NAME = c.String(maxLength: 4000),
                    OPR_NOTE = c.String(maxLength: 4000),
                    ADDED_BY = c.Int(nullable: false),
                    ADDED_ON = c.DateTime(),
                    UPDATED_BY = c.String(maxLength: 4000),
                    UPDATED_ON = c.DateTime(),
                })
                .PrimaryKey(t => t.OPR_ID);
            
            CreateTable(
                "dbo.xprl",
                c => new
                {
                    PRL_ID = c.Int(nullable: false),
                    PRL_MASTER_ID = c.Int(),
                    PRL_NAME = c.String(maxLength: 4000),
                    PRL_NOTE = c.String(maxLength: 4000),
                    ADDED_BY = c.Int(nullable: false),
                    ADDED_ON = c.DateTime(),
                    UPDATED_BY = c.String(maxLength: 4000),
                    UPDATED_ON = c.DateTime(),
                })
                .PrimaryKey(t => t.PRL_ID);
            
            CreateTable(
                "dbo.xprm",
                c => new
                {
                    PRM_ID = c.Int(nullable: false),
                    PRM_AUTHOR = c.String(maxLength: 4000),
                    PRM_SCOPE = c.String(maxLength: 4000),
                    prm_text = c.String(maxLength: 4000),
                    ADDED_BY = c.Int(nullable: false),
                    ADDED_ON = c.DateTime(),
                    UPDATED_BY = c.String(maxLength: 4000),
                    UPDATED_ON = c.DateTime(),
                })
                .PrimaryKey(t => t.PRM_ID);
            
            CreateTable(
                "dbo.xreg",
                c => new
                {
                    SYS_ID = c.Int(nullable: false),
                    SYS_REG_TYPE = c.String(maxLength: 4000),
                    system_engagement_ext_link = c.String(maxLength: 4000),
                    BackendApiURL = c.String(maxLength: 4000),
                    InternalAI = c.Boolean(),
                    company_closed_BD_date = c.DateTime(),
                    company_closed_PIMO_date = c.DateTime(),
                    company_closed_QHSE_date = c.DateTime(),
                    company_closed_PROCU_date = c.DateTime(),
                    company_closed_CM_date = c.DateTime(),
                    company_closed_CFIN_date = c.DateTime(),
                    company_closed_SCM_date = c.DateTime(),
                    system_share_doc_to_client = c.Boolean(),
                    system_disable_assigner_aprroval = c.Boolean(),
                    system_disable_external_signature = c.Boolean(),
                    system_disable_internal_upload_prepare = c.Boolean(),
                    system_disable_internal_upload_aprrove = c.Boolean(),
                    system_external_clients_rate_survey = c.Boolean(),
                    system_external_suppliers_rate_survey = c.Boolean(),
                    system_use_only_rank_system_for_complaints = c.Boolean(),
                    system_disable_changing_NC_department = c.Boolean(),
                    system_external_api_user_id = c.Int(),
                    system_external_api_key = c.String(maxLength: 4000),
                    system_external_api_ip = c.String(),
                    system_hide_security_doc = c.Boolean(),
                    system_email_reopen_open_NC_main = c.Boolean(),
                    system_email_reopen_open_NC_obs = c.Boolean(),
                    system_disable_opening_obs = c.Boolean(),
                    system_disable_external_doc_update = c.Boolean(),
                    system_disable_attachment_info_edit = c.Boolean(),
                    system_clear_all_after_close = c.Boolean(),
                    system_one_NC_per_chk = c.Boolean(),
                    system_clone_NC = c.Boolean(),
                    system_hode = c.Boolean(),
                    system_allow_same_auditor_and_auditee = c.Boolean(),
                    system_check_pdf_upload = c.Boolean(),
                    system_disable_supplier_chk = c.Boolean(),
                    system_disable_report_document_numbering = c.Boolean(),
                    system_disable_audit_plan_end_time = c.Boolean(),
                    system_disable_email = c.Boolean(),
                    system_disable_proposed_closure_date_for_main_NC = c.Boolean(),
                    system_disable_negative_remedial_action_due_date = c.Boolean(),
                    system_disable_zero_remedial_action_period = c.Boolean(),
                    system_contract_dashboard_use_new_contract_form = c.Boolean(),
                    invoicing_years = c.Int(),
                    no_update = c.Boolean(),
                    system_NC_CNN_numbering = c.Boolean(),
                    NC_NUMBER_series = c.Int(),
                    system_project_job_card_numbering = c.Boolean(),
                    num_digits_for_contract_integers = c.Int(),
                    system_allow_SES_to_edit_number = c.String(),
                    billing_creation_limit_to_WC_changes_only = c.Boolean(),
                    billing_creation_show_quantities_first_billing = c.Boolean(),
                    billing_disable_deselect = c.Boolean(),
                    system_NC_amount_format = c.String(),
                    ADDED_BY = c.Int(nullable: false),
                    ADDED_ON = c.DateTime(),
                    UPDATED_BY = c.String(maxLength: 4000),
                    UPDATED_ON = c.DateTime(),
                })
                .PrimaryKey(t => t.SYS_ID);
            
            CreateTable(
                "dbo.xsys",
                c => new
                {
                    ID = c.Int(nullable: false),
                    reg_id = c.Int(nullable: false),
                    sys_key = c.String(maxLength: 4000),
                    SYS_VALUE = c.String(maxLength: 4000),
                    system_group = c.String(maxLength: 4000),
                    system_editable = c.Boolean(),
                    system_propmpt = c.String(),
                    PRMAA = c.Boolean(),
                    PRMAB = c.Boolean(),
                    PRMAC = c.Boolean(),
                    PRMAD = c.Boolean(),
                    PRMAE = c.Boolean(),
                    PRMAF = c.Boolean(),
                    PRMAG = c.Boolean(),
                    PRMAH = c.Boolean(),
                    PRMAI = c.Boolean(),
                    PRMAJ = c.Boolean(),
                    PRMAK = c.Boolean(),
                    ADDED_BY = c.Int(nullable: false),
                    ADDED_ON = c.DateTime(),
                    UPDATED_BY = c.String(maxLength: 4000),
                    UPDATED_ON = c.DateTime(),
                })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "dbo.xvend",
                c => new
                {
                    SUP_ID = c.Int(nullable: false),
                    SUP_GID = c.String(maxLength: 4000),
                    SUP_NAME = c.String(maxLength: 4000),
                    SUP_TYPE = c.String(maxLength: 4000),
                    SUP_ADD = c.String(maxLength: 4000),
                    SUP_TEL = c.String(maxLength: 4000),
                    SUP_FAX = c.String(maxLength: 4000),
                    SUP_CITY = c.String(maxLength: 4000),
                    SUP_COUNTRY = c.String(maxLength: 4000),
                    SUP_SUM = c.String(maxLength: 4000),
                    SUP_UPD = c.Boolean(),
                    SUP_ISO_UPD = c.Boolean(),
                    ADDED_BY = c.Int(nullable: false),
                    ADDED_ON = c.DateTime(),
                    UPDATED_BY = c.String(maxLength: 4000),
                    UPDATED_ON = c.DateTime(),
                })
                .PrimaryKey(t => t.SUP_ID);
            
        }
        
        public override void Down()
        {
            DropTable("dbo.xvend");
            DropTable("dbo.xsys");
            DropTable("dbo.xreg");
            DropTable("dbo.xprm");
            DropTable("dbo.xprl");
            DropTable("dbo.xopr");
            DropTable("dbo.xobj");
            DropTable("dbo.xntf");
            DropTable("dbo.xmsg");
        }
    }
}
