using System;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using Gartetix.GartetixX.Log;

namespace Gartetix.GartetixX.Data
{
    public static class XControllerDelete
    {
        /// <summary>
        /// Removes aEntity from aContext (a null entity leaves nothing to delete) and, with
        /// aSaveChanges, saves the context. With aLogDeletion the deletion is logged. A failure is
        /// logged and gives false, or is thrown on with aThrowOnError.
        /// </summary>
        public static bool DeleteEntity(CurrentUserEnvironment aEnvironment, object aEntity, Entities aContext, bool aSaveChanges, bool aLogDeletion, bool aThrowOnError)
        {
            try
            {
                if (aEntity != null)
                {
                    aContext.Set(ObjectContext.GetObjectType(aEntity.GetType())).Remove(aEntity);
                    if (aLogDeletion)
                    {
                        aEnvironment.Log(ErrorLogLevel.Information, "XControllerDelete.DeleteEntity", $"Deleting {aEntity}.");
                    }
                }

                if (aSaveChanges)
                {
                    aContext.SaveChanges();
                }
                return true;
            }
            catch (Exception lEx)
            {
                aEnvironment.Log(ErrorLogLevel.Error, "XControllerDelete.DeleteEntity", "Error while deleting an entity.", lEx);
                if (aThrowOnError)
                {
                    throw;
                }
                return false;
            }
        }
    }
}
