/*
 * Pairs a name with an ObjectType value in a mutable record whose properties store and return
 * values unchanged, with no validation.
 */
namespace Ralnotro.Lannemex.Punchline.Metadata
{
    public class ObjectInfo
    {
        private string name;
        public string Name
        {
            get => name;
            set => name = value;
        }

        private ObjectType objectType;
        public ObjectType ObjectType
        {
            get => objectType;
            set => objectType = value;
        }
    }
}
