/*
 * Contract for producing one ExportQueryResult, which CsvBuilder.BuildCsv consumes in list order.
 */
namespace Ralnotro.Lannemex.Punchline.Export
{
    public interface IResultBuilder
    {
        /// <summary>
        /// 生成返回结果
        /// </summary>
        /// <returns></returns>
        ExportQueryResult Build();
    }
}
