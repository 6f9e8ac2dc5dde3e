/*
 * Message naming the window to open, set through WindowToOpen.
 */
namespace MetaVideoEditorEvolved.Messages
{
    public class OpenWindowMessage
    {
        public OpenWindowMessage() { }

        public WindowType WindowToOpen { get; set; }
    }
}
