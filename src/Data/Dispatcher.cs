namespace MetaVideoEditorEvolved.Data
{
    /// <summary>
    /// Its Dispatcher is the one of the thread that built it: SplashScreenVM, built on the UI
    /// thread, reaches that thread through it from its worker.
    /// </summary>
    public class Dispatcher : System.Windows.Threading.DispatcherObject
    {
    }
}
