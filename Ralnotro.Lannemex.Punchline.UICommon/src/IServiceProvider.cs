namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    ///     ServiceProvider must implement Load method
    /// </summary>
    public interface IServiceProvider
    {

        /// <summary>
        /// Resolution is limited to reference types implementing IService.
        /// </summary>
        T Load<T>() where T : class, IService;
    }
}
