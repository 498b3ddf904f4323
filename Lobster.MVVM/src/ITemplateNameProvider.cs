/*
 * Exposes a template name; ITreeNodeVM extends it and redeclares the name with a setter.
 */
namespace Lobster.MVVM
{
  public interface ITemplateNameProvider
  {
    string TemplateName { get; }
  }
}
