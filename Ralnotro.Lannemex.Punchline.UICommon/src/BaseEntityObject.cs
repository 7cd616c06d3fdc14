/*
 * Wraps an entity model for the UI, forwards its property changes and holds per-entity statistic
 * metrics. Setting Entity moves the PropertyChanged subscription from the old entity to the new
 * one. It then raises a change notice and runs the sync-status and child-change hooks, which are
 * empty here for subclasses to fill. The metric dictionaries notify only when a new reference is
 * assigned, so RefreshEntityStatisticMetrics merges into a fresh dictionary rather than editing in
 * place.
 */
using System;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public abstract class BaseEntityObject : BaseModel, IHasChange
    {
        private EntityBase _entity;
        private bool _hasChildrenChanges;

        /// <summary>
        /// 实体对象
        /// </summary>
        public EntityBase Entity
        {
            get { return _entity; }
            set
            {
                // Assigning the same reference is ignored, so no handler is attached twice and no
                // notifications fire.
                if (_entity != value)
                {
                    // Unsubscribing the old entity stops its later changes from reaching this
                    // wrapper after it has been replaced.
                    if (_entity != null)
                    {
                        _entity.PropertyChanged -= new PropertyChangedEventHandler(_entity_PropertyChanged);
                    }
                    _entity = value;
                    if (_entity != null)
                    {
                        _entity.PropertyChanged += new PropertyChangedEventHandler(_entity_PropertyChanged);
                    }
                    // The hooks run after the new entity is stored, so overrides read the new
                    // value; a null Entity still reaches them.
                    this.OnPropertyChanged("Entity");
                    this.NotifySyncStatusChanged();
                    this.RefreshHasChildrenChanges();
                }
            }
        }

        public virtual String Name
        {
            // A null Entity yields an empty name, but Key and EntityType below read Entity
            // directly and need it set.
            get { return Entity == null ? string.Empty : Entity.EntityName; }
        }

        public virtual int Key
        {
            get
            {
                return Entity.Key;
            }
        }

        public virtual EntityType EntityType
        {
            get
            {
                return Entity.EntityType;
            }
        }

        //判断当前实体对象及其子节点是否有变化
        public bool HasChildrenChanges
        {
            get { return _hasChildrenChanges; }
            set
            {
                // Notifies and runs OnHasChildrenChangesChanged only when the flag actually flips.
                if (_hasChildrenChanges != value)
                {
                    _hasChildrenChanges = value;
                    this.OnPropertyChanged("HasChildrenChanges");
                    this.OnHasChildrenChangesChanged();
                }
            }
        }

        //统计指标,第一个参数是指标名称,第二个是指标值例如:KeyValuePair<"IMP",100>
        private Dictionary<string, double> _entityStatisticMetrics = new Dictionary<string, double>();
        public Dictionary<string, double> EntityStatisticMetrics
        {
            get
            {
                return _entityStatisticMetrics;
            }
            set
            {
                // Comparison is by reference, so adding or changing entries in the current
                // dictionary raises no notification; assign a new dictionary to refresh bindings.
                if (_entityStatisticMetrics != value)
                {
                    _entityStatisticMetrics = value;
                    this.OnPropertyChanged("EntityStatisticMetrics");
                }
            }
        }

        /// <summary>
        /// The cost, conversion and KPI metrics are keyed by int rather than by name, and each
        /// setter follows the same reference-change rule.
        /// </summary>
        private Dictionary<int, double> _entityCostStatisticMetrics = new Dictionary<int, double>();
        public Dictionary<int, double> EntityCostStatisticMetrics
        {
            get
            {
                return _entityCostStatisticMetrics;
            }
            set
            {
                if (_entityCostStatisticMetrics != value)
                {
                    _entityCostStatisticMetrics = value;
                    this.OnPropertyChanged("EntityCostStatisticMetrics");
                }
            }
        }

        private Dictionary<int, double> _entityConvertionStatisticMetrics = new Dictionary<int, double>();
        public Dictionary<int, double> EntityConvertionStatisticMetrics
        {
            get
            {
                return _entityConvertionStatisticMetrics;
            }
            set
            {
                if (_entityConvertionStatisticMetrics != value)
                {
                    _entityConvertionStatisticMetrics = value;
                    this.OnPropertyChanged("EntityConvertionStatisticMetrics");
                }
            }
        }

        private Dictionary<int, double> _entityKPIStatisticMetrics = new Dictionary<int, double>();
        public Dictionary<int, double> EntityKPIStatisticMetrics
        {
            get
            {
                return _entityKPIStatisticMetrics;
            }
            set
            {
                if (_entityKPIStatisticMetrics != value)
                {
                    _entityKPIStatisticMetrics = value;
                    this.OnPropertyChanged("EntityKPIStatisticMetrics");
                }
            }
        }

        /// <summary>
        /// Merges new metric values over the current ones into a new dictionary, so values in the
        /// argument win and keys found only in the old set are kept; e.g. old {IMP:100, CLK:5} plus
        /// new {IMP:120} gives {IMP:120, CLK:5}.
        /// </summary>
        public void RefreshEntityStatisticMetrics(Dictionary<string, double> newEntityStatisticMetrics)
        {

            Dictionary<string, double> entityStatisticMetrics = new Dictionary<string, double>();

            if (null != EntityStatisticMetrics)
            {
                foreach (var keyValue in EntityStatisticMetrics)
                {
                    entityStatisticMetrics[keyValue.Key] = keyValue.Value;
                }
            }

            if (null != newEntityStatisticMetrics)
            {
                foreach (var keyValue in newEntityStatisticMetrics)
                {
                    entityStatisticMetrics[keyValue.Key] = keyValue.Value;
                }
            }

            // A freshly built dictionary always passes the reference check, so listeners are
            // notified even when the argument is null and the content is unchanged.
            EntityStatisticMetrics = entityStatisticMetrics;

        }

        private void _entity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnEntityPropertyChanged(e);
        }

        /// <summary>
        /// Only a SyncStatus change is handled here; subclasses can override this to react to other
        /// entity properties.
        /// </summary>
        protected virtual void OnEntityPropertyChanged(PropertyChangedEventArgs propertyChangedEventArgs)
        {
            switch (propertyChangedEventArgs.PropertyName)
            {
                case "SyncStatus":
                    this.NotifySyncStatusChanged();
                    break;
            }
        }

        /// <summary>
        /// Empty hook, called when Entity is replaced or its SyncStatus changes.
        /// </summary>
        protected virtual void NotifySyncStatusChanged()
        {
        }

        /// <summary>
        /// Empty hook, called after Entity is replaced; because it is public, other code can also
        /// invoke it.
        /// </summary>
        public virtual void RefreshHasChildrenChanges()
        {
        }

        /// <summary>
        /// Empty hook, called after HasChildrenChanges takes a new value.
        /// </summary>
        protected virtual void OnHasChildrenChangesChanged()
        {
        }
    }
}
