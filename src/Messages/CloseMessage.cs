namespace MetaVideoEditorEvolved.Messages
{
    /// <summary>
    /// Requests that a window be closed; listeners compare WindowToClose with their own type.
    /// </summary>
    public class CloseMessage
    {
        public WindowType WindowToClose { get; set; }
    }
}
