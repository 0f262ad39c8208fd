using System.Runtime.CompilerServices;

namespace ConfigurationUI;

/// <summary>
/// TextBox.PlaceholderText, which .NET Framework lacks: the designer files set it; it is kept,
/// not drawn.
/// </summary>
internal static class TextBoxPlaceholder
{
    private static readonly ConditionalWeakTable<TextBox, string> Texts = new();

    extension(TextBox textBox)
    {
        public string PlaceholderText
        {
            get => Texts.TryGetValue(textBox, out var text) ? text : string.Empty;
            set
            {
                Texts.Remove(textBox);
                Texts.Add(textBox, value);
            }
        }
    }
}
