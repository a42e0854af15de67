// Stand-in for the outside licence COM component PMLicDLL (CLSID 067D3C78-EE8D-47D9-9852-E3B40ED085F7).
// Only the member the tool box calls; the stand-in's class always refuses.
using System;
using System.Runtime.InteropServices;

namespace PMLicDLL
{
    [Guid("067D3C78-EE8D-47D9-9852-E3B40ED085F7")]
    public interface PMLic
    {
        int Lizenz_extract(ref string poolfolder, ref string binfolder, ref string tmpfolder, ref short mode);
    }

    /// <summary>Refuses every extraction.</summary>
    public class PMLicClass : PMLic
    {
        public int Lizenz_extract(ref string poolfolder, ref string binfolder, ref string tmpfolder, ref short mode)
        {
            throw new UnauthorizedAccessException("Licence refused.");
        }
    }
}
