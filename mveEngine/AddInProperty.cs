namespace MetaVideoEditorEvolved.Engine.Entity
{
    /// <summary>
    /// The data an add-in can read, fetch or save: the Item property of the same name, Posters
    /// being its ImagesPaths.
    /// </summary>
    public enum AddInProperty
    {
        Title,
        OriginalTitle,
        SortTitle,
        Year,
        Overview,
        Genres,
        Posters
    }
}
