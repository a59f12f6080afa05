using System.Collections.Generic;
using System.IO;

namespace QwikTouchProControls
{
    /// <summary>
    /// Lists the files of one folder (not its subfolders) that match the mask, such as "*.jpg",
    /// one FolderDataSourceItem each. A folder that does not exist gives an empty list.
    /// </summary>
    public class FolderDataSource
    {
        public List<FolderDataSourceItem> FileItems { get; private set; }

        public string ExtensionFilter { get; set; }

        public FolderDataSource(string folder, string mask)
        {
            ExtensionFilter = mask;
            FileItems = new List<FolderDataSourceItem>();
            if (!Directory.Exists(folder))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(folder, mask))
            {
                FileInfo info = new FileInfo(file);
                FolderDataSourceItem item = new FolderDataSourceItem();
                item.Path = info.FullName;
                item.Name = info.Name;
                item.Directory = info.DirectoryName;
                item.Extension = info.Extension;
                item.Size = info.Length;
                item.CreationTime = info.CreationTime;
                item.LastAccessTime = info.LastAccessTime;
                item.LastWriteTime = info.LastWriteTime;
                item.SourceFolder = folder;
                FileItems.Add(item);
            }
        }
    }
}
