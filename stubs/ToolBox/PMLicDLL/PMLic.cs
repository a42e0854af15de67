// Stand-in for the outside licence COM component PMLicDLL (CLSID 067D3C78-EE8D-47D9-9852-E3B40ED085F7).
// Only the interface the tool box casts to: no class stands behind the CLSID, so creating the component
// fails and the licence is always refused.
using System.Runtime.InteropServices;

namespace PMLicDLL
{
    [Guid("067D3C78-EE8D-47D9-9852-E3B40ED085F7")]
    public interface PMLic
    {
        int Lizenz_extract(ref string poolfolder, ref string binfolder, ref string tmpfolder, ref short mode);
    }
}
