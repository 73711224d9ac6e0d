/*
 * Keeps a comment line's text with its first character, the ';' marker, removed.
 */
namespace CommonNetLib.Common.Files.Ini.Elements
{
  using CommonNetLib.Common.Files.Ini.Elements.Base;

  public class Comment : Element
  {
    public Comment(string text)
    {
      this.Text = text.Remove(0, 1);
    }

    private string Text { get; }

    public string GetComment()
    {
      return this.Text;
    }
  }
}
