/*
 * Holds the display state of one filter template as a bindable node: each setter stores a new
 * value and raises a change notification only when it differs from the current one, so bindings
 * refresh only on real changes. Child templates hang off an observable collection, forming a tree.
 * The leaf, removability and type setters are internal, so only code in the same assembly can
 * change them.
 */
using System;
using System.Collections.ObjectModel;
using Ralnotro.Normezo.Punchline.Feature;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
  /// <summary>
  /// 过滤器的前端模型
  /// </summary>
  public class FilterTemplateObject : BaseModel
  {
    private Uri _iconUri;
    /// <summary>
    /// Starts as an empty collection, so a new node reads as having no children rather than null
    /// until the setter replaces it.
    /// </summary>
    private ObservableCollection<FilterTemplateObject> _childFilterTemplates = new ObservableCollection<FilterTemplateObject>();
    private bool _isCanRemove;
    private FilterTemplateType _filterTemplateType;
    /// <summary>
    /// Defaults to true, so a new template counts as applicable until this is cleared.
    /// </summary>
    private bool _canBeApplied = true;
    private string _name;
    private FilterTempalteExtension _filterTempalteExtension;
    private bool _isLeaf;

    #region public 属性
    public FilterTempalteExtension FilterTempalteExtension
    {
      get { return _filterTempalteExtension; }
      set
      {
        if (_filterTempalteExtension != value)
        {
          _filterTempalteExtension = value;
          OnPropertyChanged("FilterTempalteExtension");
        }
      }
    }
    public virtual string Name
    {
      get { return _name; }
      set
      {
        if (_name != value)
        {
          _name = value;
          OnPropertyChanged("Name");
        }        
      }
    }
    public Uri IconUri
    {
      get { return _iconUri; }
      set
      {
        if (_iconUri != value)
        {
          _iconUri = value;
          OnPropertyChanged("IconUri");
        }
      }
    }
    public ObservableCollection<FilterTemplateObject> ChildFilterTemplates
    {
      get { return _childFilterTemplates; }
      // Assigning a different collection instance raises a notification for the property itself,
      // which lets bindings switch to the new instance.
      set
      {
        if (_childFilterTemplates != value)
        {
          _childFilterTemplates = value;
          OnPropertyChanged("ChildFilterTemplates");
        }
      }
    }
    public virtual bool IsLeaf
    {
      get { return _isLeaf; }
      internal set
      {
        if (_isLeaf != value)
        {
          _isLeaf = value;
          OnPropertyChanged("IsLeaf");
        }
      }
    }
    public virtual bool IsCanRemove
    {
      get { return _isCanRemove; }
      internal set
      {
        if (_isCanRemove != value)
        {
          _isCanRemove = value;
          OnPropertyChanged("IsCanRemove");
        }
      }
    }
    public virtual FilterTemplateType FilterTemplateType
    {
      get { return _filterTemplateType; }
      internal set
      {
        if (_filterTemplateType != value)
        {
          _filterTemplateType = value;
          OnPropertyChanged("LabelType");
        }
      }
    }
    public bool CanBeApplied
    {
      get { return _canBeApplied; }
      set
      {
        if (_canBeApplied != value)
        {
          _canBeApplied = value;
          
          OnPropertyChanged("CanBeApplied");
          //强制刷新该对象的前端显示
          OnPropertyChanged("ThisFilterTemplateObject");
        }
      }
    } 
    #endregion

    /// <summary>
    /// Returns the object itself, so a binding on this property re-reads the whole object when
    /// CanBeApplied raises this property's name.
    /// </summary>
    public FilterTemplateObject ThisFilterTemplateObject
    {
      get { return this; }
    }
  }

  
}
