namespace MetaVideoEditorEvolved.Messages
{
    /// <summary>
    /// The windows opened or closed by message
    /// </summary>
    public enum WindowType
    {
        MainWindow,
        SplashScreen,
        Search,
        MultiAutoSearch,
        SettingsWindow,
        CreateMediaFolderWindow,
        GenreMappingWindow,
        ConfigWizard
    }
}
