/*
 * Describes one column of a batch operation header: the field it shows and whether it is required,
 * with change notification through BaseModel. DisplayName combines both into the header label.
 */
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Batch operation header property item
    /// </summary>
    public class BatchOperationHeaderPropertyItem : BaseModel
    {
        private FieldInfo _fieldInfo = null;

        /// <summary>
        /// Leaves FieldInfo null, so it must be set before DisplayName is read.
        /// </summary>
        public BatchOperationHeaderPropertyItem()
        {
        }

        public BatchOperationHeaderPropertyItem(FieldInfo fieldName, bool isRequired = false)
        {
            FieldInfo = fieldName;
            IsRequired = isRequired;
        }

        public FieldInfo FieldInfo
        {
            get { return _fieldInfo; }
            set
            {
                if (_fieldInfo != value)
                {
                    _fieldInfo = value;
                    this.OnPropertyChanged("FieldInfo");
                }
            }
        }

        private bool _isRequired = false;

        public bool IsRequired
        {
            get { return _isRequired; }
            set
            {
                if (_isRequired != value)
                {
                    _isRequired = value;
                    this.OnPropertyChanged("IsRequired");
                }
            }
        }

        public string DisplayName
        {
            // Reads FieldInfo.DisplayName directly and appends a fixed suffix only when IsRequired
            // is true; for a required field the label is its display name followed by that suffix.
            get { return string.Format("{0}{1}", FieldInfo.DisplayName, IsRequired ? "(必填)" : string.Empty); }
        }
    }
}
