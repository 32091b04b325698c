/*
 * Declares enParamType and naviType, numbered from 0 in declared order; naviType's SD, GALNOTEC,
 * Android and IOS carry the same values 0 to 3 as those names in EnumNaviSysType.
 */
using System.Xml.Serialization;

namespace Fenrizo.Base.FileOperation.ParaInfo
{
    public enum enParamType
    {
        CC,
        CP,
        GalvoRio
    }
    public enum naviType { SD, GALNOTEC, Android, IOS };
}
