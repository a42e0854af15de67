using System;
using System.Runtime.InteropServices;

namespace PMBB30ToolBox
{
    /// <summary>
    /// Connection types of the DB look-ups; DBUtil compares against ACCESS2000 and MSSQL, the interface defaults to NOT_DEFINED.
    /// </summary>
    public enum DBConnectionString_Types
    {
        ACCESS2000 = 2,
        MSSQL = 3,
        NOT_DEFINED = 10
    }

    /// <summary>
    /// COM event (source) interface of PMIBB30ToolBox.
    /// </summary>
    [Guid(PMIBB30ToolBox.EventsId)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface PMBB30ToolBox_MaskeEvents
    {
    }

    /// <summary>
    /// COM event (source) interface of PMIToolBox_PictureBox.
    /// </summary>
    [Guid("e8d70f9d-d643-4ee3-9a58-13cb7bd069d6")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface PMToolBox_PictureBox_MaskeEvents
    {
    }

    /// <summary>
    /// COM event (source) interface of PMIToolBox_PictureBoxZoom.
    /// </summary>
    [Guid("d0c3be20-df8a-45de-abd0-8eb29bf5beea")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface PMToolBox_PictureBoxZoom_MaskeEvents
    {
    }
}
