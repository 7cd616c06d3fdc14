/*
 * Region is a plain data holder for an identifier, name, optional parent identifier, root flag and
 * region type, with no change notification or validation.
 */
namespace Ralnotro.Lannemex.Punchline.Entities {
    /// <summary>
    /// 扩展信息
    /// <remarks>不要进行序列化</remarks>
    /// </summary>
    public class Region {
       private int _ID;

       public int ID {
           get { return _ID; }
           set { _ID = value; }
       }
       private string _Name;

       public string Name {
           get { return _Name; }
           set { _Name = value; }
       }
       /// <summary>
       /// Nullable, so a region can exist without a parent identifier; nothing here ties this value
       /// to IsRoot.
       /// </summary>
       private int? _ParentID;

       public int? ParentID {
           get { return _ParentID; }
           set { _ParentID = value; }
       }
       private bool _IsRoot;

       public bool IsRoot {
           get { return _IsRoot; }
           set { _IsRoot = value; }
       }
       private RegionType _RegionType;

       public RegionType RegionType {
           get { return _RegionType; }
           set { _RegionType = value; }
       }
    }
}
