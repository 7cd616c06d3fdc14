/*
 * Turns a ColumnInfo into a configured DataGrid column. A supplied cell template gives a template
 * column; otherwise a text column is bound to the field with its format, display converter and a
 * generated cell style. The column's header content is the ColumnInfo itself. For filterable
 * columns the header template is parsed from XAML, binds a SimpleFilter to that ColumnInfo and
 * attaches FilterNotifier, so filter events flow back to it. Visibility follows
 * ColumnInfo.IsVisible through an event subscription made at generation time.
 */
using System;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public static class ColumnGenerater
    {
        private static Type _filterType = typeof (SimpleFilter);
        /// <summary>
        /// Module name with ".dll" or ".exe" removed, used as the assembly part of the
        /// clr-namespace mappings in the header XAML.
        /// </summary>
        private static string _filterAssembly = _filterType.Assembly.ManifestModule.ToString().Replace(".dll", String.Empty).Replace(".exe", String.Empty);
        private static Type _filterNotifierType = typeof (FilterNotifier);
        private static string _filterNotifierAssembly = _filterNotifierType.Assembly.ManifestModule.ToString().Replace(".dll", String.Empty).Replace(".exe", String.Empty);

        public static DataGridColumn Generate(ColumnInfo columnInfo)
        {
            DataGridColumn dataGridColumn;
            // A supplied cell template takes precedence, and then Format, DisplayConverter and the
            // generated cell style are not used.
            if (columnInfo.PropertyInfo.CellDataTemplate != null)
            {
                var templateColumn = new DataGridTemplateColumn();
                templateColumn.CellTemplate = columnInfo.PropertyInfo.CellDataTemplate;
                if (columnInfo.PropertyInfo.CellEditDataTemplate != null)
                {
                    templateColumn.CellEditingTemplate = columnInfo.PropertyInfo.CellEditDataTemplate;
                }
                templateColumn.SortMemberPath = columnInfo.PropertyInfo.Field;
                dataGridColumn = templateColumn;
            }
            else
            {
                // Format becomes the binding's StringFormat and DisplayConverter its Converter.
                // The binding path is the same Field later used as SortMemberPath, so display and
                // sorting read one property.
                var textColumn = new DataGridTextColumn()
                                      {
                                          Binding =
                                              new Binding(columnInfo.PropertyInfo.Field)
                                                  {
                                                      StringFormat = columnInfo.PropertyInfo.Format,
                                                      Converter = columnInfo.PropertyInfo.DisplayConverter
                                                  },
                                          CellStyle = GenerateDataCellStyle(columnInfo)
                                      };
                dataGridColumn = textColumn;
            }

            // The lambda captures this column, so it keeps the column updated for as long as the
            // ColumnInfo raises the event. It runs only on change, which is why the visibility is
            // also set directly below.
            columnInfo.IsVisibleChanged += (o, e) => dataGridColumn.Visibility = columnInfo.IsVisible ? Visibility.Visible : Visibility.Collapsed; 
            // With the ColumnInfo as header content, bindings in the header template such as
            // PropertyInfo.DisplayName resolve against it.
            dataGridColumn.Header = columnInfo;
            dataGridColumn.HeaderTemplate = GenerateHeaderStyle(columnInfo);
            dataGridColumn.CanUserSort = columnInfo.PropertyInfo.IsOrderable;
            dataGridColumn.MinWidth = columnInfo.PropertyInfo.MinWidth;
            dataGridColumn.MaxWidth = columnInfo.PropertyInfo.MaxWidth;
            dataGridColumn.ClipboardContentBinding = columnInfo.PropertyInfo.ClipboardContentBinding;
            dataGridColumn.IsReadOnly = columnInfo.PropertyInfo.IsReadonly;
            dataGridColumn.Visibility = columnInfo.IsVisible ? Visibility.Visible : Visibility.Collapsed;
            dataGridColumn.SortMemberPath = columnInfo.PropertyInfo.Field;

            return dataGridColumn;
        }

        /// <summary>
        /// The style has no TargetType. TextAlignment and FontWeight are set through TextBlock's
        /// properties so they reach the text inside the cell. The trigger restyles the cell while
        /// DataGridCell.IsSelected is true.
        /// </summary>
        private static Style GenerateDataCellStyle(ColumnInfo columnInfo)
        {
            var dataCellStyle = new Style();

            var setter = new Setter();
            setter.Property = TextBlock.TextAlignmentProperty;
            setter.Value = columnInfo.PropertyInfo.ContentAlignment;
            dataCellStyle.Setters.Add(setter);

            var fontWeightSetter = new Setter();
            fontWeightSetter.Property = TextBlock.FontWeightProperty;
            fontWeightSetter.Value = columnInfo.PropertyInfo.CellFontWeight;
            dataCellStyle.Setters.Add(fontWeightSetter);

            var marginSetter = new Setter();
            marginSetter.Property = FrameworkElement.MarginProperty;
            marginSetter.Value = new Thickness(2);
            dataCellStyle.Setters.Add(marginSetter);

            var verticalAlignmentSetter = new Setter();
            verticalAlignmentSetter.Property = Control.VerticalContentAlignmentProperty;
            verticalAlignmentSetter.Value =  VerticalAlignment.Center;
            dataCellStyle.Setters.Add(verticalAlignmentSetter);
           

            var focusVisualStyleSetter = new Setter();
            focusVisualStyleSetter.Property = FrameworkElement.FocusVisualStyleProperty;
            // A null focus visual style removes the keyboard focus visual from cells.
            focusVisualStyleSetter.Value = null;
            dataCellStyle.Setters.Add(focusVisualStyleSetter);


            var trigger = new Trigger();
            trigger.Property = DataGridCell.IsSelectedProperty;
            trigger.Value = true;

            //背景，冷静的选中色
            var backgroundSetter = new Setter();
            backgroundSetter.Property = Control.BackgroundProperty;
            // Requires an application resource keyed "LightBlue" that holds a Color. A missing key
            // or a value of another type makes this unboxing cast throw when the style is built.
            backgroundSetter.Value = new SolidColorBrush((Color) Application.Current.Resources["LightBlue"]);
            trigger.Setters.Add(backgroundSetter);

            var borderBrushSetter = new Setter();
            borderBrushSetter.Property = Control.BorderBrushProperty;
            borderBrushSetter.Value = new SolidColorBrush((Color) Application.Current.Resources["LightBlue"]);
            trigger.Setters.Add(borderBrushSetter);


            var foregroundSettter = new Setter();
            foregroundSettter.Property = Control.ForegroundProperty;
            // Selected text uses a fixed opaque color rather than a resource.
            foregroundSettter.Value = new SolidColorBrush(Color.FromArgb(255, 69,68,68));
            trigger.Setters.Add(foregroundSettter);

            dataCellStyle.Triggers.Add(trigger);

            return dataCellStyle;
        }

        /// <summary>
        /// Returns the supplied header template if there is one. Otherwise it returns a parsed
        /// filter header for filterable columns, or null, leaving the column without a header
        /// template.
        /// </summary>
        private static DataTemplate GenerateHeaderStyle(ColumnInfo columnInfo)
        {
           
            if (columnInfo.PropertyInfo.HeaderTemplate == null)
            {
                if (columnInfo.PropertyInfo.IsFilterable)
                {
                    var template = new DataTemplate();
                    // Slots {0}–{4} and {6} are optional SimpleFilter attributes, {5} is the
                    // optional title TextBlock in the star-width first grid column, and {7} is an
                    // extra namespace declaration on the root. Braces that belong to the markup
                    // extensions are doubled so string.Format keeps them.
                    string xaml = @"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" 
				xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
				xmlns:UIControls=""clr-namespace:" + _filterType.Namespace + ";assembly="
                                  + _filterAssembly + @""" 
				xmlns:UI=""clr-namespace:" + _filterNotifierType.Namespace + ";assembly="
                                  + _filterNotifierAssembly + @""" {7}>
				<Grid>
					<Grid.ColumnDefinitions>
						<ColumnDefinition Width=""*""/>
						<ColumnDefinition Width=""Auto""/>
					</Grid.ColumnDefinitions>
					{5}
					<UIControls:SimpleFilter Grid.Column=""1"" Foreground=""Black"" Margin=""2"" ColumnName=""{{Binding PropertyInfo.DisplayName}}"" ValueType=""{{Binding PropertyInfo.ValueType}}"" VerticalAlignment=""Center"" DataContext=""{{Binding}}"" UI:FilterNotifier.Target=""{{Binding}}"" {0} {1} {2} {3} {4} {6}/>
				</Grid>
			</DataTemplate>";

                    // Each optional attribute is emitted only when its PropertyInfo value is
                    // present; otherwise SimpleFilter keeps its own default. These strings hold
                    // single braces because they are inserted as format arguments, not parsed as
                    // the format.
                    string compareTypes = columnInfo.PropertyInfo.CompareTypes != null
                                              ? "CompareTypes=\"{Binding PropertyInfo.CompareTypes}\""
                                              : string.Empty;
                    string itemsSource = columnInfo.PropertyInfo.FilterAvailableItemsSource != null
                                             ? "ItemsSource=\"{Binding PropertyInfo.FilterAvailableItemsSource}\""
                                             : string.Empty;
                    string displayMemberPath = !string.IsNullOrEmpty(columnInfo.PropertyInfo.FilterAvailableItemsSourceDisplayMemberPath)
                                                   ?
                                                       "DisplayMemberPath=\"{Binding PropertyInfo.FilterAvailableItemsSourceDisplayMemberPath}\""
                                                   : string.Empty;
                    string selectedValuePath = !string.IsNullOrEmpty(columnInfo.PropertyInfo.FilterAvailableItemsSourceSelectedValuePath)
                                                   ?
                                                       "SelectedValuePath=\"{Binding PropertyInfo.FilterAvailableItemsSourceSelectedValuePath}\""
                                                   : string.Empty;
                    string valueConverter = columnInfo.PropertyInfo.FilterValueConverter != null
                                                ? "ValueConverter=\"{Binding PropertyInfo.FilterValueConverter}\""
                                                : string.Empty;
                    string header = columnInfo.PropertyInfo.IsHeaderNeeded
                                        ? "<TextBlock Text=\"{Binding PropertyInfo.DisplayName}\" Margin=\"2\" VerticalAlignment=\"Center\" FontSize=\"13\" Foreground=\"#FF31527b\"/>"
                                        : string.Empty;
                    // This declares the prefix that ItemsSourceType refers to, under the same null
                    // check, so the x:Type prefix is declared exactly when it is used. For a type
                    // Status in namespace Shop.Model in Shop.Model.dll, this gives
                    // clr-namespace:Shop.Model;assembly=Shop.Model and {x:Type
                    // ItemsSouceTypeNameSpace:Status}.
                    string itemsSourceTypeNameSpace = columnInfo.PropertyInfo.FilterAvailableItemsSourceType != null
                                                          ? string.Format("xmlns:ItemsSouceTypeNameSpace=\"clr-namespace:{0};assembly={1}\"", columnInfo.PropertyInfo.FilterAvailableItemsSourceType.Namespace, columnInfo.PropertyInfo.FilterAvailableItemsSourceType.Assembly.ManifestModule.ToString().Replace(".dll", String.Empty).Replace(".exe", String.Empty))
                                                          : String.Empty;
                    string itemsSourceType = columnInfo.PropertyInfo.FilterAvailableItemsSourceType != null
                                                 ? string.Format("ItemsSourceType=\"{{x:Type ItemsSouceTypeNameSpace:{0}}}\"", columnInfo.PropertyInfo.FilterAvailableItemsSourceType.Name)
                                                 : String.Empty;
                    string xamlPretty = string.Format(xaml, compareTypes, itemsSource, displayMemberPath
                                                      , selectedValuePath, valueConverter, header, itemsSourceType, itemsSourceTypeNameSpace);
                    // The filter header is parsed again for every generated column; unlike the
                    // cell templates, it isn't cached.
                    template = (DataTemplate) XamlReader.Parse(xamlPretty);
                    return template;
                }
                return null;
            }
            else
            {
                return columnInfo.PropertyInfo.HeaderTemplate;
            }
        }
    }
}
