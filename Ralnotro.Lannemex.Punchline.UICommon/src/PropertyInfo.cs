/*
 * Holds the display, filter, copy and layout settings for one field described by a FieldInfo. The
 * name, type and display name are read from that FieldInfo on every access rather than copied,
 * while every other setting is a plain mutable field with its own default. Format and CompareTypes
 * fall back to defaults worked out from ValueType (and, for compare types, IsNullAllowed) whenever
 * no explicit value is set. Those defaults are recomputed on each read, so ValueType should be set
 * before either property is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
	/// <summary>
	/// 属性信息
	/// </summary>
	public class PropertyInfo
	{
		/// <summary>
		/// 内容对齐方式
		/// </summary>
		private TextAlignment _contentAlignment;

		private IValueConverter _displayConverter;
		private string _field = string.Empty;
		private string _format = string.Empty;
		private bool _isFilterable = true;
		private bool _isFrozen;
		private bool _isOrderable = true;
		private bool _isRemovable = true;

		private IEnumerable _filterAvailableItemsSource;
		private bool _isNullAllowed;

		private IValueConverter _filterValueConverter;
		/// <summary>
		/// Starts at None. Format then falls back to an empty string, but CompareTypes throws
		/// InvalidOperationException until a list is set.
		/// </summary>
		private ValueType _valueType = ValueType.None;
		private DataTemplate _cellDataTemplate;
		private Binding _clipboardContentBinding;

		/// <summary>
		/// 构造函数
		/// 可由数据集元数据获得
		/// </summary>
		/// <param name="fieldInfo"></param>
		public PropertyInfo(FieldInfo fieldInfo)
		{
			// No null check here. PropertyName, Type and DisplayName dereference FieldInfo on each
			// read, so it must be non-null before any of them is used.
			this.FieldInfo = fieldInfo;
		}

		public FieldInfo FieldInfo { get; protected set; }

		/// <summary>
		/// 属性名
		/// 等同于FieldInfo.FieldName
		/// </summary>
		public string PropertyName
		{
			get { return FieldInfo.FieldName; }
		}

		/// <summary>
		/// 属性类型
		/// 等同于FieldInfo.CLRType
		/// </summary>
		public Type Type
		{
			get { return FieldInfo.CLRType; }
		}

		public string DisplayName
		{
			get { return FieldInfo.DisplayName; }
		}

		/// <summary>
		/// 冻结
		/// </summary>
		public bool IsFrozen
		{
			get { return this._isFrozen; }
			set { this._isFrozen = value; }
		}

		/// <summary>
		/// 可过滤与否
		/// </summary>
		public bool IsFilterable
		{
			get { return this._isFilterable; }
			set { this._isFilterable = value; }
		}

		/// <summary>
		/// 可移除与否
		/// </summary>
		public bool IsRemovable
		{
			get { return this._isRemovable; }
			set { this._isRemovable = value; }
		}

		/// <summary>
		/// 可排序与否
		/// </summary>
		public bool IsOrderable
		{
			get { return this._isOrderable; }
			set { this._isOrderable = value; }
		}

		/// <summary>
		/// Independent of PropertyName. It starts empty and is never filled from FieldInfo.
		/// </summary>
		public string Field
		{
			get { return this._field; }
			set { this._field = value; }
		}

		public TextAlignment ContentAlignment
		{
			get { return this._contentAlignment; }
			set { this._contentAlignment = value; }
		}


		public string Format
		{
			get
			{
				// A null or empty value counts as unset. For example, with Format set to "" and
				// ValueType set to Float, the getter returns "{0:N2}", so assigning "" restores
				// the default.
				if (!String.IsNullOrEmpty(this._format))
				{
					return this._format;
				}
				else
				{
					// Throws InvalidOperationException for a ValueType the provider does not list.
					return ValueTypeDefaultDisplayFormatProvider.GetDefaultFormat(this._valueType);
				}
			}
			set { this._format = value; }
		}


		public IValueConverter DisplayConverter
		{
			get { return this._displayConverter; }
			set { this._displayConverter = value; }
		}


		public ValueType ValueType
		{
			get { return this._valueType; }
			set { this._valueType = value; }
		}

		public bool IsNullAllowed
		{
			get { return this._isNullAllowed; }
			set { this._isNullAllowed = value; }
		}



		#region 列宽配置

		/// <summary>
		/// Defaults are 300 for the maximum and 80 for the minimum. Nothing here checks that the
		/// minimum stays at or below the maximum.
		/// </summary>
		private double _maxWidth = 300;

		public double MaxWidth
		{
			get { return this._maxWidth; }
			set { this._maxWidth = value; }
		}



		private double _minWidth = 80;

		/// <summary>
		/// 最小宽度
		/// </summary>
		public double MinWidth
		{
			get { return this._minWidth; }
			set { this._minWidth = value; }
		}


		#endregion

		#region 单元格内容展示模板

		public DataTemplate CellDataTemplate
		{
			get { return this._cellDataTemplate; }
			set { this._cellDataTemplate = value; }
		}

		#endregion

		#region 表头模板
		/// <summary>
		/// 是否需要表头
		/// </summary>
		private bool _isHeaderNeeded = true;


		/// <summary>
		/// Defaults to true, like IsFilterable, IsOrderable, IsRemovable and CanCopy.
		/// </summary>
		public bool IsHeaderNeeded
		{
			get { return this._isHeaderNeeded; }
			set { this._isHeaderNeeded = value; }
		}
		#endregion

		#region 拷贝与粘贴
		public Binding ClipboardContentBinding
		{
			get { return this._clipboardContentBinding; }
			set { this._clipboardContentBinding = value; }
		}

		private bool _canCopy = true;

		public bool CanCopy
		{
			get { return this._canCopy; }
			set { this._canCopy = value; }
		}
		#endregion

		private DataTemplate _headerTemplate;

		#region 新界面标头增加
		/// <summary>
		/// 改进的版本
		/// </summary>
		public DataTemplate HeaderTemplate
		{
			get { return this._headerTemplate; }
			set { this._headerTemplate = value; }
		}

		private FontWeight _cellFontWeight = FontWeights.Normal;

		/// <summary>
		/// 单元格字体
		/// </summary>
		public FontWeight CellFontWeight
		{
			get { return this._cellFontWeight; }
			set { this._cellFontWeight = value; }
		}


		private bool _isReadonly = false;

		/// <summary>
		/// 只读
		/// </summary>
		public bool IsReadonly
		{
			get { return this._isReadonly; }
			set { this._isReadonly = value; }
		}

		#endregion



		#region 后台界面

		private DataTemplate _cellEditDataTemplate;

		public DataTemplate CellEditDataTemplate
		{
			get { return this._cellEditDataTemplate; }
			set { this._cellEditDataTemplate = value; }
		}

		#endregion


		/// <summary>
		/// Null means the defaults are used. Setting the property back to null switches it back to
		/// the defaults.
		/// </summary>
		private IEnumerable<DisplayCompareType> _compareTypes = null;

		public IEnumerable<DisplayCompareType> CompareTypes
		{
			get
			{
				if (_compareTypes == null)
				{
					// The result depends on ValueType and IsNullAllowed at the moment of the read.
					// For example, String with nulls allowed gives
					// StringCompareTypesWithNull.Instance, and Float without nulls gives
					// NumericCompareTypes.Instance.
					return ValueTypeDefaultCompareTypesProvider.GetDefaultCompareTypes(this._valueType,
																					   this._isNullAllowed);
				}
				else
				{
					return _compareTypes;
				}
			}
			set { this._compareTypes = value; }
		}


		private Type _filterAvailableItemsSourceType;

		public Type FilterAvailableItemsSourceType
		{
			get { return this._filterAvailableItemsSourceType; }
			set { this._filterAvailableItemsSourceType = value; }
		}



		public IEnumerable FilterAvailableItemsSource
		{
			get { return this._filterAvailableItemsSource; }
			set { this._filterAvailableItemsSource = value; }
		}


		private string _filterAvailableItemsSourceDisplayMemberPath = string.Empty;

		public string FilterAvailableItemsSourceDisplayMemberPath
		{
			get { return this._filterAvailableItemsSourceDisplayMemberPath; }
			set { this._filterAvailableItemsSourceDisplayMemberPath = value; }
		}


		private string _filterAvailableItemsSourceSelectedValuePath = string.Empty;

		public string FilterAvailableItemsSourceSelectedValuePath
		{
			get { return this._filterAvailableItemsSourceSelectedValuePath; }
			set { this._filterAvailableItemsSourceSelectedValuePath = value; }
		}




		public IValueConverter FilterValueConverter
		{
			get { return this._filterValueConverter; }
			set { this._filterValueConverter = value; }
		}




		/// <summary>
		/// New instances sort descending unless this is changed.
		/// </summary>
		private ListSortDirection _defaultSortDescription = ListSortDirection.Descending;

		/// <summary>
		/// 默认排序规则
		/// </summary>
		public ListSortDirection DefaultSortDescription
		{
			get { return this._defaultSortDescription; }
			set { this._defaultSortDescription = value; }
		}

	}
}
