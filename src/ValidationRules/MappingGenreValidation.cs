/*
 * Validation rule for a genre mapping entry that fails on the first empty field, checking mapped
 * value, original genre, then video type, each with its own message; it passes only when all three
 * are filled.
 */
using MetaVideoEditorEvolved.Engine;
using System.Windows.Controls;
using System.Globalization;
using System.Windows.Data;

namespace MetaVideoEditorEvolved.ValidationRules
{
    public class MappingGenreValidation : ValidationRule
    {
        public MappingGenreValidation() { }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            GenresMappingGenreMapping item = value as GenresMappingGenreMapping;
            if (item == null)
            {
                // When the rule runs on a row's BindingGroup rather than on the entry itself, the
                // entry is taken from the group's first item.
                item = (value as BindingGroup).Items[0] as GenresMappingGenreMapping;
            }
            if (string.IsNullOrEmpty(item.Mapped))
            {
                return new ValidationResult(false, "La zone de mappage doit être remplie");
            }
            if (string.IsNullOrEmpty(item.Original))
            {
                return new ValidationResult(false, "Le genre doit être rempli");
            }
            if (string.IsNullOrEmpty(item.VideoType))
            {
                return new ValidationResult(false, "Le type de vidéo doit être rempli");
            }

            return new ValidationResult(true, null);
        }
    }
}
