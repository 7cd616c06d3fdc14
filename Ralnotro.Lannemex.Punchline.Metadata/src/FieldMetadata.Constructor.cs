/*
 * Gives FieldMetadata a public parameterless constructor whose body does no work of its own.
 */
namespace Ralnotro.Lannemex.Punchline.Metadata
{
    public partial class FieldMetadata
    {
        public FieldMetadata()
        {
        }
    }
}
