namespace Ralnotro.Lannemex.Punchline.Entities
{
    /// <summary>
    /// Describes how an item changed and, for updates, which properties changed.
    /// </summary>
    public class ChangeInfo
    {
        /// <summary>
        /// The entity change type
        /// </summary>
        public OperationActionType OperationAction { get; set; }

        /// <summary>
        /// Starts empty rather than null, though the setter can still replace it with null.
        /// </summary>
        private System.Collections.Generic.List<string> _changedProperties = new System.Collections.Generic.List<string>();

        /// <summary>
        /// if OperationAction is Updated
        /// </summary>
        public System.Collections.Generic.List<string> ChangedProperties { get { return this._changedProperties; } set { this._changedProperties = value; } }
    }
}
