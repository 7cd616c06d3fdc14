using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    /// <summary>
    /// Stages reported through upload progress events, in this order; Calculating works out which
    /// local changes to send before Processing sends them.
    /// </summary>
    public enum UploadStageType
    {
        Begin,
        Calculating,
        CalculateCompleted,
        Processing,
    }

    /// <summary>
    /// Download stages run in declared order; handlers may compare values, so keep new members in
    /// sequence.
    /// </summary>
    public enum DownloadStageType
    {
        Begin,                  //开始下载
        Downloading,            //下载数据
        Calculating,            //计算数据
        CalculateCompleted,     //计算完成
        Processing            //数据处理中
    }

    /// <summary>
    /// 数据下载模式
    /// </summary>
    public enum DownloadMode
    {
        Http,               //通过HTTP下载
        File,               //通过文件下载
        Recent              //最近计划数据下载
    }

    /// <summary>
    /// 数据下载处理方式
    /// </summary>
    public enum DownloadOption
    {
        TakeServer,         //接受服务器数据
        KeepLocal           //保持本地数据
    }

}
