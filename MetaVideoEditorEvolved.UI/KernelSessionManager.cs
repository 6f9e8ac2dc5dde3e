using MetaVideoEditorEvolved.UI.Entity;
using mveEngine;

namespace MetaVideoEditorEvolved.UI
{
    /// <summary>
    /// The kernel of the session and its UI entity, rebuilt from the kernel's items each time the
    /// kernel is set.
    /// </summary>
    public class KernelSessionManager
    {
        public static KernelSessionManager SessionInstance { get; } = new KernelSessionManager();

        Kernel realKernel;

        public Kernel RealKernel
        {
            get { return realKernel; }
            set
            {
                realKernel = value;
                KernelUiEntity = new KernelEntity(value);
            }
        }

        public KernelEntity KernelUiEntity { get; private set; }
    }
}
