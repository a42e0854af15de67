using System;

namespace Gartetix.GartetixX.Constants
{
    /// <summary>
    /// The programs of the GartetixX family; each one sets RightsManager.CurrentApplicationFamily.
    /// </summary>
    public enum GartetixApplicationFamily
    {
        GartetixXPhenix,
        GartetixXAdmin,
        GartetixXTaskManager,
        GartetixXOnline,
        GartetixXApi,
        GartetixXJobStarter
    }

    /// <summary>
    /// A trial licence (before: demo) or a sellable one (before: Light/Professional licence).
    /// </summary>
    public enum LicenceTypes
    {
        Trial,
        Sellable
    }

    public static class GartetixConstant
    {
        /// <summary>
        /// The smallest date the database's datetime type holds.
        /// </summary>
        public static DateTime DateTimeDbMinValue { get; } = new DateTime(1753, 1, 1);
    }
}
