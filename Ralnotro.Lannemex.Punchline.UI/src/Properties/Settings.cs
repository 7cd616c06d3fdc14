// 用户设置：保存在用户配置文件中，默认值见各设置的DefaultSettingValue（App.config的userSettings节相同）。
using System.Configuration;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI.Properties
{
    /// <summary>
    /// 程序的用户设置
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// 上次查看的账户
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int LastViewAccountKey
        {
            get { return (int)this["LastViewAccountKey"]; }
            set { this["LastViewAccountKey"] = value; }
        }

        /// <summary>
        /// 推广计划表格各列是否显示（序列化后Base64）
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string CampaignColumnsVisibilityStates
        {
            get { return (string)this["CampaignColumnsVisibilityStates"]; }
            set { this["CampaignColumnsVisibilityStates"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string AdgroupColumnsVisibilityStates
        {
            get { return (string)this["AdgroupColumnsVisibilityStates"]; }
            set { this["AdgroupColumnsVisibilityStates"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string KeywordColumnsVisibilityStates
        {
            get { return (string)this["KeywordColumnsVisibilityStates"]; }
            set { this["KeywordColumnsVisibilityStates"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string AdColumnsVisibilityStates
        {
            get { return (string)this["AdColumnsVisibilityStates"]; }
            set { this["AdColumnsVisibilityStates"] = value; }
        }

        /// <summary>
        /// 表格是否显示客户端的创建和修改时间
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsShowLocalTime
        {
            get { return (bool)this["IsShowLocalTime"]; }
            set { this["IsShowLocalTime"] = value; }
        }

        /// <summary>
        /// 关闭主窗口时是否询问
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsNotifyExit
        {
            get { return (bool)this["IsNotifyExit"]; }
            set { this["IsNotifyExit"] = value; }
        }

        /// <summary>
        /// 不再询问时关闭主窗口的动作
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Exit")]
        public CloseActionType CloseActionType
        {
            get { return (CloseActionType)this["CloseActionType"]; }
            set { this["CloseActionType"] = value; }
        }
    }
}
