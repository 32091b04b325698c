/*
 * Carries a path together with a flag saying whether it is a Navione one, packaged as event data
 * so handlers can read both values.
 */
using System;

namespace GarsaVex.Navione
{
    public class ckNavioneEventArgs : EventArgs
    {
        private string _Path;
        private bool _isNavione;
        public ckNavioneEventArgs(string path, bool isNavione)
        {
            _Path = path;
            _isNavione = isNavione;
        }
        public string Path
        {
            get { return _Path; }
        }
        public bool isNavione
        {
            get { return _isNavione; }
        }
    }
}
