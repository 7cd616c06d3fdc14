/*
 * A node in a region tree with a three-state selection: true, false, or null when its children are
 * mixed. Setting IsSelected pushes a non-null value down to every descendant, then asks the parent
 * to recompute from its children, which repeats up to the root. The private SetIsSelectedFrom
 * methods write the field directly, so each change travels in one direction only and does not
 * bounce back.
 */
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon.Model
{
    public class RegionObject : BaseModel, System.ICloneable
    {
        #region private fields

        private bool? _isSelected = false;
        private bool _isExpanded = false;
        private Region _region;
        private RegionObject _parentRegion;
        private List<RegionObject> _subRegions = new List<RegionObject>();
        #endregion

        #region public properties
        public Region Region
        {
            get { return _region; }
            set
            {
                if (_region != value)
                {
                    _region = value;
                    OnPropertyChanged("Region");
                }
            }
        }

        public bool? IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                    OnIsSelectedChanged();
                }
            }
        }

        public List<RegionObject> SubRegions
        {
            get { return _subRegions; }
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

        public RegionObject ParentRegion
        {
            get { return _parentRegion; }
            set
            {
                if (_parentRegion != value)
                {
                    _parentRegion = value;
                    OnPropertyChanged("ParentRegion");
                }
            }
        }
        #endregion


        private void OnIsSelectedChanged()
        {
            UpdateSubRegionsIsSelected();
            UpdateParentRegionIsSelected();
        }

        /// <summary>
        /// This is the downward step. It writes the field without the public setter, so the parent
        /// is not re-evaluated once for each child, and then continues into this node's own
        /// children.
        /// </summary>
        private void SetIsSelectedFromParent(bool? newValue)
        {
            _isSelected = newValue;
            OnPropertyChanged("IsSelected");
            UpdateSubRegionsIsSelected();
        }

        /// <summary>
        /// This is the upward step. It leaves the children untouched, because a null derived from
        /// them must not overwrite them, and moves on to the next ancestor.
        /// </summary>
        private void SetIsSelectedFromSubRegions(bool? newValue)
        {
            _isSelected = newValue;
            OnPropertyChanged("IsSelected");
            UpdateParentRegionIsSelected();
        }

        private void UpdateSubRegionsIsSelected()
        {
            // A null value is not pushed down, so making a node partly selected leaves its
            // children as they are.
            if (SubRegions != null && IsSelected.HasValue)
            {
                foreach (RegionObject item in SubRegions)
                {
                    item.SetIsSelectedFromParent(IsSelected);
                }
            }
        }

        private void UpdateParentRegionIsSelected()
        {
            if (ParentRegion != null)
            {
                ParentRegion.OnSubRegionsSelectionChanged();
            }
        }

        private void OnSubRegionsSelectionChanged()
        {
            // If every child is true the result is true, and if every child is false it is false;
            // any mix, or any null child, gives null. Example: [true, false] and [true, null] both
            // give null. With no children both checks pass, and true wins because it is tested
            // first.
            bool allSubSelected = SubRegions.All(p => p.IsSelected.HasValue && p.IsSelected.Value);
            bool allSubNotSelected = SubRegions.All(p => p.IsSelected.HasValue && p.IsSelected.Value == false);
            if (allSubSelected)
            {
                SetIsSelectedFromSubRegions(true);
            }
            else if (allSubNotSelected)
            {
                SetIsSelectedFromSubRegions(false);
            }
            else
            {
                SetIsSelectedFromSubRegions(null);
            }

        }

        #region ICloneale 成员

        /// <summary>
        /// Copies the tree's shape and shares the same Region objects, with every node collapsed
        /// and unselected. Each child clone gets this clone as its ParentRegion, while the returned
        /// root's ParentRegion stays null.
        /// </summary>
        public object Clone()
        {
            RegionObject clone = new RegionObject();
            clone.IsExpanded = false;
            clone.IsSelected = false;
            clone.Region = Region;
            foreach (RegionObject regionObject in this.SubRegions)
            {
                RegionObject regionClone = regionObject.Clone() as RegionObject;
                regionClone.ParentRegion = clone;
                clone.SubRegions.Add(regionClone);
            }
            return clone;
        }
        #endregion
    }
}
