namespace MetaVideoEditorEvolved.Entity
{
    /// <summary>
    /// A video lying loose in a folder, to be moved into a folder of its own.
    /// </summary>
    public class CreateMediaFolderItem
    {
        public string FilePath { get; set; }
    }
}
