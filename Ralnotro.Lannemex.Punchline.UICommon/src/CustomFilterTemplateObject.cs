/*
 * A filter template object that always reports itself as a removable leaf of the custom template
 * type, and keeps its name in the FilterTempalte held by FilterTempalteExtension rather than in
 * its own field.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using System.Diagnostics;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class CustomFilterTemplateObject : FilterTemplateObject
    {
        public override bool IsCanRemove
        {
            get
            {
                return true;
            }
            // The setter only writes a debug message and drops the value, so the getter keeps
            // returning true.
            internal set
            {
                Debug.WriteLine("不应该调用Set方法!");
            }
        }
        public override bool IsLeaf
        {
            get
            {
                return true;
            }
            internal set
            {
                Debug.WriteLine("不应该调用Set方法!");
            }
        }

        public override FilterTemplateType FilterTemplateType
        {
            get
            {
                return FilterTemplateType.CustomType;
            }
        }

        public override string Name
        {
            get
            {
                return FilterTempalteExtension == null ? string.Empty : ((FilterTempalte)FilterTempalteExtension).Name;
            }
            // With no extension set, an assigned name is dropped and Name keeps returning an empty
            // string.
            set
            {
                if (FilterTempalteExtension != null)
                {
                    ((FilterTempalte)FilterTempalteExtension).Name = value;
                }
            }
        }
    }
}
