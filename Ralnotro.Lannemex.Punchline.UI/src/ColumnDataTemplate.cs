/*
 * Builds WPF cell and editing DataTemplates for grid columns. It formats XAML text from an
 * alignment, a binding path and an optional converter resource key, then parses it with XamlReader
 * and caches the result. Both public methods share one static cache keyed by the full XAML string,
 * so equal inputs return the same template instance.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public static class ColumnDataTemplate
    {
        /// <summary>
        /// Cache shared by both template kinds. Their keys can't collide, because the cell and edit
        /// XAML differ in their markup.
        /// </summary>
        private static readonly Dictionary<string, DataTemplate> _dataTemplates = new Dictionary<string, DataTemplate>();
        private static readonly Type _editTextBoxType = typeof (EditTextBox);
        /// <summary>
        /// Static initializers run in textual order, so _editTextBoxType is already set when this
        /// reads it through EditTextBoxType. The module name with ".dll" removed is the assembly
        /// part of the clr-namespace mapping.
        /// </summary>
        private static readonly string _assembly = EditTextBoxType.Assembly.ManifestModule.ToString()
            .Replace(".dll", string.Empty);

        /// <summary>
        /// Returns null only when the XAML string is null. Otherwise it parses on the first request
        /// for that XAML and reuses the cached template afterwards.
        /// </summary>
        public static DataTemplate GenerateCellTemplate(TextAlignment textAlignment, string field, string converterName)
        {
            string xaml = GetCellTemplateString(textAlignment, field, converterName);
            if (xaml == null)
            {
                return null;
            }

            DataTemplate dataTemplate;
            if (!_dataTemplates.TryGetValue(xaml, out dataTemplate))
            {
                dataTemplate = (DataTemplate) XamlReader.Parse(xaml);
                _dataTemplates[xaml] = dataTemplate;
            }
            return dataTemplate;
        }

        public static DataTemplate GenerateCellEditingTemplate(TextAlignment textAlignment, string field, string converterName)
        {
            string xaml = GetEditCellTemplateString(textAlignment, field, converterName);
            if (xaml == null)
            {
                return null;
            }

            DataTemplate dataTemplate;
            if (!_dataTemplates.TryGetValue(xaml, out dataTemplate))
            {
                dataTemplate = (DataTemplate) XamlReader.Parse(xaml);
                _dataTemplates[xaml] = dataTemplate;
            }
            return dataTemplate;
        }

        private static string GetCellTemplateString(TextAlignment textAlignment, string field, string converterName)
        {
            string converterExp = GetConverterExpression(converterName);
            // Doubled braces come out of formatting as single braces. For Right, "Price" and no
            // converter, the text becomes Text="{Binding Price ,Mode=OneWay }" and both alignments
            // become Right.
            string template = string.Format(
                @"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" > <StackPanel Margin=""2.5,0"" Orientation=""Horizontal""  HorizontalAlignment=""{0}"" > <TextBlock TextAlignment=""{0}"" Text=""{{Binding {1} ,Mode=OneWay {2}}}""  VerticalAlignment=""Center"" /> </StackPanel></DataTemplate>",
                textAlignment, field, converterExp);
            return template;
        }

        private static string GetConverterExpression(string converterName)
        {
            // For "Money" this yields ", Converter={StaticResource Money}", placed after
            // Mode=OneWay inside the binding. Null or empty adds no converter.
            return string.IsNullOrEmpty(converterName) ? string.Empty : string.Format(", Converter={{StaticResource {0}}}", converterName);
        }

        private static string GetEditCellTemplateString(TextAlignment textAlignment, string field, string converterName)
        {
            string converterExp = GetConverterExpression(converterName);
            // The Common prefix is mapped to EditTextBox's namespace and assembly so the parser
            // can resolve the element. The box is read-only with a one-way binding.
            string template = string.Format(
                @"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""  xmlns:Common=""clr-namespace:{3};assembly={4}"" > <Grid><Common:EditTextBox Background=""Silver"" Margin=""0"" Height=""20"" TextAlignment=""{0}"" Text=""{{Binding {1} ,Mode=OneWay {2}}}"" VerticalAlignment=""Center"" IsReadOnly=""True""/> </Grid></DataTemplate>"
                , textAlignment, field, converterExp, EditTextBoxType.Namespace, Assembly);
            return template;
        }

        private static Type EditTextBoxType { get { return _editTextBoxType; } }
        private static string Assembly { get { return _assembly; } }


    }

}
