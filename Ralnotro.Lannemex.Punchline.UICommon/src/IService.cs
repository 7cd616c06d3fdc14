namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 由 IServiceProvider 加载的服务的标记接口。
    /// </summary>
    public interface IService
    {
    }
}
