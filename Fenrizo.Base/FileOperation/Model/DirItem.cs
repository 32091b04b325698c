/*
 * Pairs a name with its PathType; both are fixed by the constructor and readable only through
 * getters, so an item cannot change after it is created.
 */
using System;

namespace Fenrizo.Base.FileOperation.Model
{
    public class DirItem
    {
        private PathType type;
        private String name;

        public PathType Type
        {
            get { return type; }
        }

        public String Name
        {
            get { return name; }
        }
        /// <param name="In_t">byte</param>
        /// <param name="In_Name">String</param>
        /// <param name="In_Type">PathType</param>
        public DirItem(byte In_t, String In_Name, PathType In_Type)
        {
            type = In_Type;
            name = In_Name;
        }
    }
}
