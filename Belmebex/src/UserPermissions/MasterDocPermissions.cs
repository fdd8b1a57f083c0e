/*
 * Holds, per master document type, a display name and an open flag, and keeps them in an ordered
 * list. Callers fill the list with AddMaster and then read it by position or by type, and lookups
 * walk it in insertion order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belmebex.UserPermissions
{
    public class MasterDoc
    {
        public int DocType;
        public string MasterName;
        public bool CanOpen;

        public MasterDoc(int doctype, string mastername, bool canopen)
        {
            DocType = doctype;
            MasterName = mastername;
            CanOpen = canopen;
        }
        /// <summary>
        /// Returns only the name, so anything that formats the object as text shows the master
        /// name.
        /// </summary>
        public override string ToString()
        {
            return MasterName;
        }
    }

    public class MasterDocPermissions
    {
        private List<MasterDoc> MasterList;
        public MasterDocPermissions()
        {
            MasterList = new List<MasterDoc>();
        }
        public void AddMaster(MasterDoc master)
        {
            MasterList.Add(master);
        }
        /// <summary>
        /// MasterDoc does not override Equals, so this removes that same instance, not another
        /// entry with equal values; an item not in the list is ignored.
        /// </summary>
        public void RemoveMaster(MasterDoc master)
        {
            MasterList.Remove(master);
        }
        public int Count()
        {
            return MasterList.Count;
        }
        public MasterDoc GetMasterDoc(int index)
        {
            return MasterList.ElementAt(index);
        }
        /// <summary>
        /// Returns the first entry whose DocType matches, so later duplicates are never found;
        /// returns null when nothing matches.
        /// </summary>
        public MasterDoc GetMasterDocByType(int doctype)
        {
            for (int i = 0; i < MasterList.Count; i++)
            {
                if (MasterList[i].DocType == doctype)
                {
                    return MasterList[i];
                }
            }
            return null;
        }
    }
}
