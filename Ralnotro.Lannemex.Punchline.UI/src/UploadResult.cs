/*
 * Holds a name and four integer counters as bindable properties. Each setter stores a changed
 * value and then raises a change notification through the base class, so views bound to the object
 * refresh.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class UploadResult : BaseModel
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                // Equal values are skipped, so no notification fires when nothing changed; C#
                // compares strings by content here, so assigning an equal string raises no event.
                if (_name != value)
                {
                    _name = value;
                    // The name passed must match the property name exactly, or bindings on Name
                    // will not refresh.
                    OnPropertyChanged("Name");
                }
            }
        }

        private int _uploadSuccessfulCount;

        public int UploadSuccessfulCount
        {
            get { return _uploadSuccessfulCount; }
            set
            {
                // Same guard as Name: assigning 3 when the count is already 3 raises no event.
                if (_uploadSuccessfulCount != value)
                {
                    _uploadSuccessfulCount = value;
                    OnPropertyChanged("UploadSuccessfulCount");
                }
            }
        }

        private int _uploadFailedCount;

        public int UploadFailedCount
        {
            get { return _uploadFailedCount; }
            set
            {
                if (_uploadFailedCount != value)
                {
                    _uploadFailedCount = value;
                    OnPropertyChanged("UploadFailedCount");
                }
            }
        }

        private int _uploadedCount;

        public int UploadedCount
        {
            get { return _uploadedCount; }
            set
            {
                if (_uploadedCount != value)
                {
                    _uploadedCount = value;
                    OnPropertyChanged("UploadedCount");
                }
            }
        }

        private int _uploadTotalCount;

        public int UploadTotalCount
        {
            get { return _uploadTotalCount; }
            set
            {
                if (_uploadTotalCount != value)
                {
                    // The field is written before the notification so listeners read the new
                    // total.
                    _uploadTotalCount = value;
                    OnPropertyChanged("UploadTotalCount");
                }
            }
        }
    }
}
