/*
 * Event arguments that carry a dataType value and a VersionSP item together, both readable and
 * replaceable through properties, for a handler that reacts to an SP click.
 */
using System;
using GarsaVex.NetWork;

namespace pcNaviOne
{
    public class SPClickEventArgs : EventArgs
    {
        private dataType _Type;
        private VersionSP _spInfo;
        ///
        /// SP事件参数
        /// 
        public SPClickEventArgs(dataType inType, VersionSP inspInfo)
        {
            _Type = inType;
            _spInfo = inspInfo;
        }

        public dataType Type
        {
            get { return _Type; }
            set { this._Type = value; }
        }

        public VersionSP spInfo
        {
            get { return _spInfo; }
            set { this._spInfo = value; }
        }    
    }
}
