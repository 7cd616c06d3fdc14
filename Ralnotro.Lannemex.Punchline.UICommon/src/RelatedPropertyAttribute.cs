/*
 * Holds the property names listed in the attribute text, parsed once when the attribute is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 标记属性依赖的其他属性（逗号分隔的属性名），这些属性变化时该属性也发出变化通知。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class RelatedPropertyAttribute : Attribute
    {
        public RelatedPropertyAttribute(string relatedProperties)
        {
            // Splits on commas, drops empty pieces and trims the rest, so "A, B,,C " gives A, B
            // and C. A piece made only of spaces stays as an empty name, and a null argument
            // throws.
            RelatedProperties = relatedProperties.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                                 .Select(p => p.Trim())
                                                 .ToList();
        }

        public IEnumerable<string> RelatedProperties { get; private set; }
    }
}
