/*
 * Presents several accounts as one editable row by summarising their DisplayName and Budget into
 * CollectionProperty objects, whose IsSame flag says whether every account agrees. The Refresh
 * methods recompute a summary from the accounts. Assigning Budget with IsSame set pushes the value
 * into every account instead. Summaries are recomputed on creation, whenever items are added or
 * removed, and whenever an item reports a Name or Budget change, through the refresh mapping
 * registered with the base collection.
 */
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    using Enviroment;

    public class AccountObjectCollection : EntityObjectCollection
    {
        private CollectionProperty<decimal?> _budget = new CollectionProperty<decimal?>();
        private CollectionProperty<string> _name = new CollectionProperty<string>();

        public AccountObjectCollection() : base()
        {
            this.OnCreate();
        }

        /// <summary>
        /// RefreshName runs right after the assignment and overwrites Value and IsSame from the
        /// accounts, so a name set here is never written to any account.
        /// </summary>
        public CollectionProperty<string> Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
                this.RefreshName();

                this.OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Takes the first account's DisplayName and clears IsSame at the first account that
        /// differs, then stops. Example: names A, A, B give Value A and IsSame false. With no items
        /// the loop does nothing, so the previous Value and IsSame are kept.
        /// </summary>
        private void RefreshName()
        {
            bool isFirst = true;
            foreach (BaseEntityObject obj in this.Items)
            {
                var account = obj.Entity as Account;
                if (isFirst)
                {
                    this._name.Value = account.DisplayName;
                    this._name.IsSame = true;
                    isFirst = false;
                }
                else
                {
                    if (this._name.Value != account.DisplayName)
                    {
                        this._name.IsSame = false;
                        break;
                    }
                }
            }

            this.OnPropertyChanged("Name");
        }

        /// <summary>
        /// The assigned object's IsSame picks the direction. True writes its Value to every
        /// account. False discards the assigned Value and recomputes the summary from the accounts.
        /// </summary>
        public CollectionProperty<decimal?> Budget
        {
            get
            {
                return this._budget;
            }
            set
            {
                this._budget = value;
                if (this._budget.IsSame)
                {
                    this.SetBudget();
                }
                else
                {
                    this.RefreshBudget();
                }

                this.OnPropertyChanged("Budget");
            }
        }

        /// <summary>
        /// This is the same scan as RefreshName, applied to Budget. The nullable comparison treats
        /// two null budgets as equal and null against a number as different. Example: 100, 100, 200
        /// give Value 100 and IsSame false.
        /// </summary>
        private void RefreshBudget()
        {
            bool isFirst = true;
            foreach (BaseEntityObject obj in this.Items)
            {
                var account = obj.Entity as Account;
                if (isFirst)
                {
                    this._budget.Value = account.Budget;
                    this._budget.IsSame = true;
                    isFirst = false;
                }
                else
                {
                    if (this._budget.Value != account.Budget)
                    {
                        this._budget.IsSame = false;
                        break;
                    }
                }
            }

            this.OnPropertyChanged("Budget");
        }

        private void SetBudget()
        {
            if (this._budget.IsSame)
            {
                foreach (BaseEntityObject obj in this.Items)
                {
                    var account = obj.Entity as Account;
                    account.Budget = this._budget.Value;
                }
            }
        }

        /// <summary>
        /// The base call rewires the item PropertyChanged handlers before the summaries are
        /// recomputed for the new membership.
        /// </summary>
        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);

            this.RefreshProperties();
        }

        public override void ReNotifyError()
        {

        }

        private void RefreshProperties()
        {
            this.RefreshName();
            this.RefreshBudget();
        }

        private void OnCreate()
        {
            this.RefreshProperties();
            this.CreateValidationFunctionMapping();
            this.CreatePropertyRefreshFunctionMapping();
        }

        private void CreatePropertyRefreshFunctionMapping()
        {
            this.PropertyRefreshFunctionMapping["Name"] = this.RefreshName;
            this.PropertyRefreshFunctionMapping["Budget"] = this.RefreshBudget;
        }

        private void CreateValidationFunctionMapping()
        {
            this.ValidationFunctionMapping["Budget"] = this.ValidateBudget;
        }

        /// <summary>
        /// When budgets differ there is no single value to check, so no error is reported.
        /// Otherwise the shared account budget rule decides, and a failed check becomes its error
        /// description.
        /// </summary>
        private string ValidateBudget()
        {
            if (!this.Budget.IsSame)
            {
                return string.Empty;
            }

            ErrorCode errorCode = ErrorCode.ControlValueValid;
            return EntityValidation.ValidateAccountBudget(this.Budget.Value, out errorCode) ? string.Empty : ErrorDetailDefination.GetErrorDescription(errorCode);
        }
    }
}
