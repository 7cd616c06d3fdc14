/*
 * Keeps a fixed set of user tips, filled in the constructor, and hands out one per call, drawn at
 * random but never at the index returned just before.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class GlobalTips
    {
        private List<string> _tips = new List<string>();
        private System.Random _random = new System.Random();
        /// <summary>
        /// -1 marks that no tip has been shown yet, so the first draw is never rejected.
        /// </summary>
        private int _currentIndex = -1;

        public List<string> Tips
        {
            get
            {
                return _tips;
            }
        }

        public GlobalTips()
        {
            Tips.Add("示例点睛营销助手由北京示例科技有限公司开发，关于示例科技请访问http://www.vendor.example/查看详情。");
            Tips.Add("保存为过滤模板按钮可以将当前页面中的过滤条件直接保存为过滤模板。");
            Tips.Add("过滤模板为一些系统内置的过滤模板或者用户自定义的过滤模板，可以通过点击左侧过滤模板区域中的模板，将此模板应用到右侧页面上。"); 
            Tips.Add("页面表格提供了分页功能，在账户较大且不需要一次性查看所有数据的情况下，可以使用分页加速访问数据。");
            Tips.Add("下载账户后如果发生了冲突，可以在每一类实体的冲突状态列中查看冲突原因和详情，以及解决冲突。");
            Tips.Add("示例点睛营销助手提供了强大的过滤功能。列之间的过滤条件相互间是与的关系，列内过滤组相互间是或的关系，过滤组内过滤条件相互间是与的关系。");
            Tips.Add("上传更改后如果发生了错误，可以在每一类实体的错误信息列查看错误的原因。");
            Tips.Add("使用导出的创意ID作为标识，可以批量编辑创意。");
        }

        public string GetNextTip()
        {
            int randomIndex = _random.Next(Tips.Count);
            // Redraws until the index differs from the previous pick; this needs at least two
            // tips, because with one tip every draw equals the previous index.
            while (randomIndex==_currentIndex)
            {
                randomIndex= _random.Next(Tips.Count);
            }
            _currentIndex = randomIndex;
            string tip= Tips[_currentIndex];
            return tip;


        }
    }
}
