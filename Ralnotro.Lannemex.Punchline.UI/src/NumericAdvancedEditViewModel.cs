/*
 * Captures the options for a numeric bulk edit: raise or lower by an amount or a percentage,
 * optionally with a limit. Each option is a flag paired with a decimal value. The flag setters
 * keep the combination consistent: clearing a flag resets its value to 0, turning on an increase
 * option clears the decrease limit, and turning on a decrease option clears the increase limit.
 * IsIncreaseSelected and IsDecreaseSelected are derived, so the flags that feed them raise their
 * notifications too. The price methods in AdGroupAdvancedEditCeneter and
 * KeywordAdvancedEditCeneter hand this model to AdvancedEditProvider.AdvancedEditNumeric.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class NumericAdvancedEditViewModel : AdvancedEditViewModel
    {
        /// <summary>
        /// Increase by amount is the default. Increase and decrease are not made exclusive here, so
        /// IsIncrease and IsDecrease can both be true.
        /// </summary>
        private bool _isIncrease=true;
        private bool _isIncreasePercentage;
        private bool _isIncreaseLimited;
        private bool _isDecrease;
        private bool _isDecreasePercentage;
        private bool _isDecreaseLimited;
        private decimal _increaseValue;
        private decimal _increasePercentageValue;
        private decimal _increaseLimitation;
        private decimal _decreaseValue;
        private decimal _decreasePercentageValue;
        private decimal _decreaseLimitation;

        #region 公共属性
        public bool IsIncrease 
        {
            get
            {
                return this._isIncrease;
            }
            set
            {
                if (!Equals(_isIncrease, value))
                {
                    this._isIncrease = value;
                    OnPropertyChanged("IsIncrease");
                    // IsIncreaseSelected has no field or setter, so this notification is what
                    // makes bindings re-read it.
                    OnPropertyChanged("IsIncreaseSelected");

                    // Turning increase on clears IsDecreaseLimited, whose setter then resets
                    // DecreaseLimitation to 0. For example, with IsDecreaseLimited true and
                    // DecreaseLimitation 5, setting IsIncrease true leaves false and 0. Turning
                    // increase off zeroes IncreaseValue.
                    if (_isIncrease)
                    {
                        this.IsDecreaseLimited = false;
                    }
                    else
                    {
                        this.IncreaseValue = 0;
                    }
                }
            }
        }

        public bool IsIncreasePercentage 
        {
            get
            {
                return this._isIncreasePercentage;
            }
            set
            {
                if (!Equals(_isIncreasePercentage, value))
                {
                    this._isIncreasePercentage = value;
                    OnPropertyChanged("IsIncreasePercentage");
                    OnPropertyChanged("IsIncreaseSelected");

                    if (_isIncreasePercentage)
                    {
                        this.IsDecreaseLimited = false;
                    }
                    else
                    {
                        this.IncreasePercentageValue = 0;
                    }
                }
            }
        }


        public bool IsIncreaseLimited 
        {
            get
            {
                return this._isIncreaseLimited;
            }
            set
            {
                if (!Equals(_isIncreaseLimited, value))
                {
                    this._isIncreaseLimited = value;
                    OnPropertyChanged("IsIncreaseLimited");

                    // Enabling this flag clears IsDecreaseLimited, whose setter zeroes
                    // DecreaseLimitation. IsDecreaseLimited does the reverse, so these setters
                    // never leave both limits on. The false branch touches only the limitation
                    // value, so the two setters do not call each other back and forth.
                    if (_isIncreaseLimited)
                    {
                        this.IsDecreaseLimited = false;
                    }
                    else
                    {
                        this.IncreaseLimitation = 0;
                    }
                }
            }
        }

        /// <summary>
        /// True when either increase option is on; the limit flag does not count.
        /// </summary>
        public bool IsIncreaseSelected 
        {
            get
            {
                return IsIncrease || IsIncreasePercentage;
            }
        }

        public bool IsDecrease
        {
            get
            {
                return this._isDecrease;
            }
            set
            {
                if (!Equals(_isDecrease, value))
                {
                    this._isDecrease = value;
                    OnPropertyChanged("IsDecrease");
                    OnPropertyChanged("IsDecreaseSelected");

                    // Mirrors IsIncrease. Turning decrease on clears IsIncreaseLimited, and with
                    // it IncreaseLimitation. Turning it off zeroes DecreaseValue.
                    if (_isDecrease)
                    {
                        this.IsIncreaseLimited = false;
                    }
                    else
                    {
                        this.DecreaseValue = 0;
                    }
                }
            }
        }

        public bool IsDecreasePercentage
        {
            get
            {
                return this._isDecreasePercentage;
            }
            set
            {
                if (!Equals(_isDecreasePercentage, value))
                {
                    this._isDecreasePercentage = value;
                    OnPropertyChanged("IsDecreasePercentage");
                    OnPropertyChanged("IsDecreaseSelected");

                    if (_isDecreasePercentage)
                    {
                        this.IsIncreaseLimited = false;
                    }
                    else
                    {
                        this.DecreasePercentageValue = 0;
                    }
                }
            }
        }


        public bool IsDecreaseLimited
        {
            get
            {
                return this._isDecreaseLimited;
            }
            set
            {
                if (!Equals(_isDecreaseLimited, value))
                {
                    this._isDecreaseLimited = value;
                    OnPropertyChanged("IsDecreaseLimited");

                    // Enabling the decrease limit switches the increase limit off and zeroes
                    // IncreaseLimitation, which keeps the two limits exclusive.
                    if (_isDecreaseLimited)
                    {
                        this.IsIncreaseLimited = false;
                    }
                    else
                    {
                        this.DecreaseLimitation = 0;
                    }
                }
            }
        }

        /// <summary>
        /// True when either decrease option is on; IsDecreaseLimited does not count.
        /// </summary>
        public bool IsDecreaseSelected
        {
            get
            {
                return IsDecrease || IsDecreasePercentage;
            }
        }

        /// <summary>
        /// No range check is made, so a negative number is stored as given. Only turning IsIncrease
        /// off resets it to 0.
        /// </summary>
        public decimal IncreaseValue
        {
            get
            {
                return this._increaseValue;
            }
            set
            {
                if (this._increaseValue != value)
                {
                    this._increaseValue = value;
                    OnPropertyChanged("IncreaseValue");
                }
            }
        }

        public decimal IncreasePercentageValue
        {
            get
            {
                return this._increasePercentageValue;
            }
            set
            {
                if (this._increasePercentageValue != value)
                {
                    this._increasePercentageValue = value;
                    OnPropertyChanged("IncreasePercentageValue");
                }
            }
        }

        public decimal IncreaseLimitation
        {
            get
            {
                return this._increaseLimitation;
            }
            set
            {
                if (this._increaseLimitation != value)
                {
                    this._increaseLimitation = value;
                    OnPropertyChanged("IncreaseLimitation");
                }
            }
        }

        public decimal DecreaseValue
        {
            get
            {
                return this._decreaseValue;
            }
            set
            {
                if (this._decreaseValue != value)
                {
                    this._decreaseValue = value;
                    OnPropertyChanged("DecreaseValue");
                }
            }
        }

        public decimal DecreasePercentageValue
        {
            get
            {
                return this._decreasePercentageValue;
            }
            set
            {
                if (this._decreasePercentageValue != value)
                {
                    this._decreasePercentageValue = value;
                    OnPropertyChanged("DecreasePercentageValue");
                }
            }
        }

        public decimal DecreaseLimitation
        {
            get
            {
                return this._decreaseLimitation;
            }
            set
            {
                if (this._decreaseLimitation != value)
                {
                    this._decreaseLimitation = value;
                    OnPropertyChanged("DecreaseLimitation");
                }
            }
        }
        #endregion 公共属性

        /// <summary>
        /// Fixed at NumericAdvancedEdit, the only edit type that the price methods accept.
        /// </summary>
        public override AdvancedEditType AdvancedEditType
        {
            get { return AdvancedEditType.NumericAdvancedEdit; }
        }
    }
}
