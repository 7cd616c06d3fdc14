namespace Ralnotro.Normezo.Punchline.Feature
{
    /// <summary>
    /// Represents the method that will handle the ImportProgressed event.
    /// </summary>
    /// <param name="sender">The object that raises the ImportProgressed event.</param>
    /// <param name="e">Additional event data.</param>
    public delegate void ImportProgressedEventHandler(object sender, ImportProgressedEventArgs e);
}
