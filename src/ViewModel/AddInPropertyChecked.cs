using MetaVideoEditorEvolved.Engine.Entity;
namespace MetaVideoEditorEvolved.ViewModel
{
    /// <summary>
    /// Help class for checkbox in combobox
    /// </summary>
    public class AddInPropertyChecked
    {
        /// <summary>
        /// Wraps one add-in property with a check state so a combobox item can show a checkbox
        /// beside it.
        /// </summary>
        private AddInProperty name;

        /// <summary>
        /// Name
        /// </summary>
        public AddInProperty Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Is Checked?
        /// </summary>
        public bool IsChecked { get; set; }
    }
}
