using System;
using System.Collections.Generic;
using DigPilotTimeAndPlace.TimeDP;

namespace ClassDefinitions
{
    /// <summary>
    /// A tree of folders that a company sets up once and uses for the plan files of its sites.
    /// The folders are kept as a flat list; each names its parent, and folders at the top level
    /// have TopLevelID as parent. Folder IDs are unique within one structure.
    /// </summary>
    public class FolderStructureClass
    {
        /// <summary>
        /// One folder of a folder structure.
        /// </summary>
        public class FolderStructure
        {
            public long ID { get; set; }

            public long ParentID { get; set; }

            public string Name { get; set; }
        }

        /// <summary>
        /// The ID of the top level of every structure, and of "no folder structure".
        /// </summary>
        public static long TopLevelID { get; set; } = 0;

        public FolderStructureClass(long id)
        {
            ID = id;
            Folders = new List<FolderStructure>();
        }

        public long ID { get; set; }

        public string Name { get; set; }

        public long CompanyID { get; set; }

        /// <summary>
        /// True for an entry that only stands in a list (such as "no folder structure"), not a
        /// stored structure.
        /// </summary>
        public bool OnlyForList { get; set; }

        public long UserIdChanged { get; set; }

        public string UserNameChanged { get; set; }

        public DateTimeDP LastChanged { get; set; }

        public List<FolderStructure> Folders { get; set; }

        /// <summary>
        /// An ID that no folder of the structure has yet: one above the highest.
        /// </summary>
        public long GetNewFolderID()
        {
            long highestID = TopLevelID;
            foreach (FolderStructure folder in Folders)
            {
                highestID = Math.Max(highestID, folder.ID);
            }
            return highestID + 1;
        }

        /// <summary>
        /// True when the parent of the given folder already has a folder of the same name
        /// (ignoring case, since the folders become folders on disk when plans are exported).
        /// </summary>
        public bool DoesStructureAlreadyExist(FolderStructure folderStructureSingle)
        {
            foreach (FolderStructure folder in Folders)
            {
                if (folder.ParentID == folderStructureSingle.ParentID
                    && string.Equals(folder.Name, folderStructureSingle.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The name of the folder with the given ID, or an empty string when there is none.
        /// </summary>
        public string GetNameFromID(long currentFolderId)
        {
            FolderStructure folder = Find(currentFolderId);
            return folder == null ? string.Empty : folder.Name;
        }

        public void SetName(long currentFolderId, string name)
        {
            FolderStructure folder = Find(currentFolderId);
            if (folder != null)
            {
                folder.Name = name;
            }
        }

        /// <summary>
        /// The parent of the folder with the given ID; TopLevelID for the top level itself or an
        /// ID that is not in the structure.
        /// </summary>
        public long GetParentID(long currentFolderId)
        {
            FolderStructure folder = Find(currentFolderId);
            return folder == null ? TopLevelID : folder.ParentID;
        }

        /// <summary>
        /// Adds the IDs of every folder below the given one, at any depth, to folderIds.
        /// </summary>
        public void GetIdsOfSubFolders(long folderId, ref List<long> folderIds)
        {
            foreach (FolderStructure folder in Folders)
            {
                if (folder.ParentID == folderId && folder.ID != folderId && !folderIds.Contains(folder.ID))
                {
                    folderIds.Add(folder.ID);
                    GetIdsOfSubFolders(folder.ID, ref folderIds);
                }
            }
        }

        public void DeleteFolders(long[] folderIds)
        {
            Folders.RemoveAll(folder => Array.IndexOf(folderIds, folder.ID) >= 0);
        }

        /// <summary>
        /// The plans that lie in the given folder or in any folder below it.
        /// </summary>
        public PlanClass[] GetAllPlansInFolderAndSubFolder(FolderStructure folder, PlanClass[] plans)
        {
            List<long> folderIds = new List<long>();
            folderIds.Add(folder.ID);
            GetIdsOfSubFolders(folder.ID, ref folderIds);
            List<PlanClass> plansInFolders = new List<PlanClass>();
            foreach (PlanClass plan in plans)
            {
                if (folderIds.Contains(plan.FolderID))
                {
                    plansInFolders.Add(plan);
                }
            }
            return plansInFolders.ToArray();
        }

        /// <summary>
        /// Shows the name where the structure is an item of a combo box.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        private FolderStructure Find(long folderId)
        {
            foreach (FolderStructure folder in Folders)
            {
                if (folder.ID == folderId)
                {
                    return folder;
                }
            }
            return null;
        }
    }
}
