/*
 * Holds the root level of a region selection tree and converts between that tree and selections.
 * GetSelectedRegions collects the highest fully selected nodes. The SetSelectedRegions overloads
 * mark nodes by region ID and rely on RegionObject to carry each change down to children and up to
 * parents.
 */
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon.Model
{
    public class RegionContext : BaseModel, System.ICloneable
    {
        #region private fields
        private List<RegionObject> _regions = new List<RegionObject>();
        private bool _isExpanded = true;
        #endregion

        #region public properties

        public List<RegionObject> Regions
        {
            get { return _regions; }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }
        #endregion


        #region ICloneale 成员

        /// <summary>
        /// Makes a new tree that shares the same Region objects but has nothing selected. Each root
        /// is copied through RegionObject.Clone, and the copy starts collapsed even though a new
        /// context defaults to expanded.
        /// </summary>
        public object Clone()
        {
            RegionContext clone = new RegionContext();
            clone.IsExpanded = false;
            foreach (RegionObject regionObject in this.Regions)
            {
                RegionObject regionClone = regionObject.Clone() as RegionObject;
                clone.Regions.Add(regionClone);
            }
            return clone;
        }

        #endregion

        public List<RegionObject> GetSelectedRegions()
        {
            return GetSelectedRegions(Regions);
        }

        /// <summary>
        /// A node is collected only when it is not of type All and is fully selected (true, not
        /// null), and its subtree is then skipped. Otherwise the search goes into its children;
        /// this covers partly selected (null) nodes and All nodes. Example: a region selected along
        /// with all its children yields just that region, while one with two of five children
        /// selected yields those two.
        /// </summary>
        private List<RegionObject> GetSelectedRegions(IEnumerable<RegionObject> regionObjects)
        {
            List<RegionObject> returnList = new List<RegionObject>();
            if(regionObjects!=null)
            {
                foreach(var regionObject in regionObjects)
                {
                    if (regionObject.Region.RegionType != RegionType.All && regionObject.IsSelected.HasValue && regionObject.IsSelected.Value)
                    {
                        returnList.Add(regionObject);
                    }
                    else
                    {
                        returnList.AddRange(GetSelectedRegions(regionObject.SubRegions));
                    }
                }
            }
            return returnList;
        }
        public void SetSelectedRegions(IEnumerable<int> selectedRegionObjectIDs)
        {
            SetSelectedRegions(Regions,selectedRegionObjectIDs);
        }
        public void SetSelectedRegions(IEnumerable<RegionObject> regionObjects,IEnumerable<int> selectedRegionObjectIDs)
        {
            List<int> selectedRegionObjectIDList = selectedRegionObjectIDs == null ? null : (selectedRegionObjectIDs as List<int> ?? selectedRegionObjectIDs.ToList());
            if(selectedRegionObjectIDs!=null)
            {
                foreach(var regionObject in regionObjects)
                {
                    // Only adds selections: nodes whose ID is not in the list keep their state.
                    // Setting true goes through the setter, which also selects the subtree and
                    // updates ancestors.
                    if (regionObject.Region.RegionType != RegionType.All && selectedRegionObjectIDList.Contains(regionObject.Region.ID))
                    {
                        regionObject.IsSelected = true;
                    }
                    SetSelectedRegions(regionObject.SubRegions,selectedRegionObjectIDList);
                }
            }
        }

        public void SetSelectedRegions(IEnumerable<RegionObject> regionObjects)
        {
            // Collects the IDs of the given objects and applies them to this context's own
            // Regions, so objects from another tree, such as a clone, select the matching nodes
            // here; null changes nothing.
            SetSelectedRegions(regionObjects == null ? null : regionObjects.Select(p => p.Region.ID).ToList()); 
                
        }
    }
}
