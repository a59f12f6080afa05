using System;

namespace QwikTouchProControls
{
    /// <summary>
    /// One file of a FolderDataSource. The property names are the value names the dialogs list.
    /// </summary>
    public class FolderDataSourceItem
    {
        public string Path { get; set; }
        public string Name { get; set; }
        public string Directory { get; set; }
        public string Extension { get; set; }
        public long Size { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastAccessTime { get; set; }
        public DateTime LastWriteTime { get; set; }
        public string SourceFolder { get; set; }
    }
}
