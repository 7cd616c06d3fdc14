/*
 * Edits a two-value range as free text in InputValue1 and InputValue2, each raising
 * PropertyChanged when it changes. Value joins the two strings into one multi-line value and
 * splits them back. ValidateInput checks each bound in turn against the shared CommonValidation
 * rule for the inherited ValueType.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    public class TextCompareDoubleInputItem : CompareInputItem
    {
        static TextCompareDoubleInputItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextCompareDoubleInputItem), new FrameworkPropertyMetadata(typeof(TextCompareDoubleInputItem)));
        }
        private string _inputValue1;
        public string InputValue1
        {
            get
            {
                return _inputValue1;
            }
            set
            {
                if (_inputValue1 != value)
                {
                    _inputValue1 = value;
                    OnPropertyChanged("InputValue1");
                }
            }
        }

        private string _inputValue2;
        public string InputValue2
        {
            get
            {
                return _inputValue2;
            }
            set
            {
                if (_inputValue2 != value)
                {
                    _inputValue2 = value;
                    OnPropertyChanged("InputValue2");
                }
            }
        }



        public override object Value
        {
            get
            {
                // The bounds go in order, first then second, which matches the indices the setter
                // reads back.
                List<string> valueList = new List<string> { InputValue1, InputValue2 };
                return valueList.ToLines();
            }
            set
            {
                if (value != null)
                {
                    List<string> valueList = value.ToString().ToListByLine();
                    // Missing lines become null, so a one-line value such as "10" sets InputValue1
                    // to 10 and clears InputValue2.
                    InputValue1 = valueList.Count >= 1 ? valueList[0] : null;
                    InputValue2 = valueList.Count >= 2 ? valueList[1] : null;
                }
                else
                {
                    InputValue1 = null;
                    InputValue2 = null;
                }
            }
        }

        public override bool ValidateInput(out string errorMessage)
        {
            // The second bound is checked only if the first passes, so errorMessage describes the
            // first bound that fails. If the first fails, isSuccess2 stays false and the method
            // returns false with the first bound's message.
            var isSuccess = UICommon.CommonValidation.Validate(InputValue1, ValueType, out errorMessage);
            bool isSuccess2 = false;
            if (isSuccess)
            {
                isSuccess2 = UICommon.CommonValidation.Validate(InputValue2, ValueType, out errorMessage);
            }

            return isSuccess && isSuccess2;
        }

        private string _backupInputValue1;
        private string _backupInputValue2;
        public override void BeginEdit()
        {
            if (!IsEditing)
            {
                IsEditing = true;
                _backupInputValue1 = InputValue1;
                _backupInputValue2 = InputValue2;
            }
        }

        public override void EndEdit()
        {
            if (IsEditing)
            {
                IsEditing = false;
                _backupInputValue1 = null;
                _backupInputValue2 = null;
            }
        }

        /// <summary>
        /// BeginEdit records both bounds only on its first call. CancelEdit restores them through
        /// the setters, which raise PropertyChanged for each bound that changes.
        /// </summary>
        public override void CancelEdit()
        {
            if (IsEditing)
            {
                IsEditing = false;
                InputValue1 = _backupInputValue1;
                InputValue2 = _backupInputValue2;
            }
        }
    }
}
