/*
 * Window whose constructor only loads its markup layout, with no code-behind logic.
 */
using System.Windows;
using System.Windows.Controls;
namespace MetaVideoEditorEvolved
{
    public partial class AddEditActorWindow : Window
    {
        public AddEditActorWindow()
        {
            InitializeComponent();
        }
    }
}
