/*
 * Adds the document pane that holds the entity tabs to the tree and combo-box view contracts.
 */
using AvalonDock.Layout;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 主界面视图：实体标签页所在的文档面板、账户树和账户选择框。
    /// </summary>
    public interface IEntityReportViewProvider : ITreeViewProvider, IComboBoxViewProvider
    {
        LayoutDocumentPane LayoutDocumentPane { get; }
    }
}
