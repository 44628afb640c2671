/*
 * Holds the chosen theme name and nothing else.
 */
namespace Entity
{
    public class UISetting
    {
        public string ThemeName { get; set; }
    }
}
