/*
 * Holds a fixed table of display strings and a set of idol lookups. The strings are keyed first by
 * a language code and then by a text identifier. The table is filled once by a static collection
 * initializer, so every entry exists from the class's first use, and no member here adds, removes
 * or reloads entries. The idol helpers read the user's friendship records through one integer id
 * packed from two idol ids, returning 0 when no record exists. They read love-level stages from a
 * master table by taking the highest threshold at or below a given level. None of the methods keep
 * state of their own; each reads whatever UserDM, the shared state instance and the master table
 * hold at the moment of the call.
 */
using System.Collections.Generic;
using System.Linq;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM.SelmeVelDM
{
    /// <summary>
    /// Several values are composite format strings. The SupportMailDM bodies use {0} through {7},
    /// so a caller formatting them must pass at least eight arguments or string.Format throws
    /// FormatException. TitleDM.GetLastLoginAtString puts a date pattern inside {0}, so its
    /// argument should be a DateTime for that pattern to apply. Other values carry &lt;br/&gt; or
    /// &lt;span size&gt; markup and \n breaks, which nothing here alters; the code showing the text
    /// has to interpret them.
    /// </summary>
    public static class EmbeddedTextValueDM
    {
        /// <summary>
        /// Callers reach a text as Texts[language][id]. The outer key is the language code and the
        /// inner key is either a GUID-style string or a dotted name. Only "ja" is present, so
        /// indexing with any other code throws KeyNotFoundException unless the caller uses
        /// TryGetValue. The initializer calls Add for each pair, so a repeated key in one inner
        /// dictionary throws while the field is set up, which surfaces as a
        /// TypeInitializationException on first use of the class. The field is readonly, but both
        /// levels of dictionary remain mutable.
        /// </summary>
        public static readonly Dictionary<string, Dictionary<string, string>> Texts = new Dictionary<string, Dictionary<string, string>>
        {
            {
                "ja",
                new Dictionary<string, string>{
                    { "0180816b-e16a-4e1e-920c-046ac55e91bd", "常见问题" },
                    { "0d679511-3842-426e-8bed-6d9e4bc0aef5", "游戏中的问题" },
                    { "2ae04a8a-258a-4649-b909-e54b2eb4114d", "使用可来账号恢复数据" },
                    { "2f21e822-f86b-4ca6-95a0-a830aa643c0f", "充值相关问题" },
                    { "6995c3ba-2c4e-49ed-81f6-85a0559e3501", "本次测试为删档计费测试\n\n具体信息详见游戏内公告" },
                    { "9775c04f-d2c9-4963-bdfc-c4de0ade7a25", "使用推特恢复数据" },
                    { "9789d3e5-91c5-4353-91d1-8cce284f9f3d", "账号同步后，可连接服务器恢复以前的数据。\n请注意，执行数据恢复时，服务器中备份的数据将覆盖当前数据，当前数据将会被删除。" },
                    { "9fbaef1e-0935-4e34-8108-7cd6671dc4f6", "欢迎来到《歌之王子殿下：闪耀之星》" },
                    { "a2705b85-a500-42eb-93fc-5d1bccc99ab6", "如果之前已经使用同步账号进行过游戏，请选择【继续游戏】" },
                    { "bd78a13e-ef4f-4387-b573-ae03fb8507fc", "使用游戏平台恢复数据" },
                    { "cce63e64-dc19-497c-9103-5b5fc77d76e2", "其他问题" },
                    { "db9d7a80-f561-435c-b096-948f974e2828", "重新开始" },
                    { "DialogDM.ConnectionErrorRetryBackToTitleButtonText", "标题" },
                    { "DialogDM.ConnectionErrorRetryButtonText", "重试" },
                    { "DialogDM.ConnectionErrorRetryMessage", "发生通信错误\n请在具有良好通信环境的场所重新尝试。" },
                    { "DialogDM.ConnectionErrorRetryTitle", "通信错误" },
                    { "DialogDM.GetCommonCustomButtonText", "确定" },
                    { "DialogDM.GetCommonNoButtonText", "取消" },
                    { "DialogDM.GetCommonNoText", "否" },
                    { "DialogDM.GetCommonWhiteCustomButtonText", "确定" },
                    { "DialogDM.GetCommonYesButtonText", "确定" },
                    { "DialogDM.GetCommonYesText", "确定" },
                    { "Download_Continue_Button_False", "取消下载" },
                    { "Download_Continue_Button_True", "继续下载" },
                    { "Download_Continue_Dialog", "您上次的资源下载任务尚未完成，是否继续下载？" },
                    { "Download_Continue_Title", "提醒" },
                    { "Download_Hint_Button_False", "取消" },
                    { "Download_Hint_Button_True", "确定" },
                    { "Download_Hint_Dialog_Normal", "在wifi环境下载普通版资源大约需要5～10分钟\n确定要下载普通版资源包吗？" },
                    { "Download_Hint_Dialog_Whole", "在wifi环境下载完整版资源大约需要10～15分钟\n确定要下载完整版资源包吗？" },
                    { "Download_Hint_Dialog2", "资源包较大，请在wifi环境下载\n下载过程中若退出游戏将中断下载进程\n确定要下载游戏资源包吗？" },
                    { "Download_Hint_Title", "提示" },
                    { "Download_Hint_Title2", "提示" },
                    { "Download_Package_Calc", "资源包大小计算中" },
                    { "Download_Select_Button_Normal", "<span size=\"24\">普通版</span>" },
                    { "Download_Select_Button_Whole", "<span size=\"24\">完整版</span>" },
                    { "Download_Select_Dialog", "<span size=\"22\">首次进入游戏时需要进行资源下载，请选择下载方式：</span> \n\n<span size=\"22\">■普通版：仅下载保障游戏初期正常运行的资源，能够减少游戏容量，后续资源将在游戏过程中按需下载。</span>\n \n<span size=\"22\">■完整版：下载全部资源，能够减少游戏中通信次数。</span>" },
                    { "Download_Select_Title", "提醒" },
                    { "Download_SystemSet_Button", "开始下载" },
                    { "Download_SystemSet_Dialog", "通过将游戏资源下载到本地能减少游戏通信次数，使游戏更为流畅。\n※由于数据较大，建议在WIFI环境下进行下载。" },
                    { "Download_SystemSet_Title", "资源包下载" },
                    { "DownloadDM.GetFreeSpaceShortageDialogTitle", "提示" },
                    { "DownloadDM.GetFreeSpaceShortageMessageForLoveLevelStageVoice", "由于存储空间不足导致下载中断。 \n需要更多存储空间才能继续下载。 \n请退出游戏清理存储空间。 \n待预留出足够空间后再重新启动游戏。" },
                    { "ef8720c0-c830-49d4-abac-38cd2a40d12c", "继续游戏" },
                    { "error_accountname_rule_error", "※用户名不符合规范" },
                    { "ERROR_CLIENT_PASSWORD", "※密码格式为2~12位字母、数字、符号" },
                    { "ERROR_CLIENT_USERNAME", "※账号格式为6~16位字母、数字，不可纯数字" },
                    { "ERROR_FINDPASS_NORMALACCOUNT", "※请联系官方客服QQ：100000001" },
                    { "error_get_verify_code_cold_time", "※验证码冷却时间未到" },
                    { "error_get_verify_code_up_limit_day", "※已超过获取验证码的获取次数" },
                    { "error_get_verify_for_register_mobile_exist", "※手机号已被注册" },
                    { "error_get_verify_for_reset_pass_mobile_not_exist", "※用户不存在" },
                    { "error_get_we_chat_access_token_invalidated_code", "※非法的微信code" },
                    { "error_login_third_platform_invalidated_platform", "※非法的平台" },
                    { "error_login_third_platform_invalidated_token", "※非法的平台token" },
                    { "error_login_user_not_exist", "※用户不存在" },
                    { "error_login_user_or_pass_incorrect", "※用户名或密码错误" },
                    { "error_mobile_format", "※请输入正确的手机号" },
                    { "error_password_rule_error", "※密码不符合规范" },
                    { "error_register_user_exist", "※用户已被注册" },
                    { "ERROR_USER_SIGNNAME", "※请输入正确的姓名" },
                    { "error_verify_chinese_id_has_already_verified", "※用户已经实名制了" },
                    { "error_verify_chinese_id_invalidated_id", "※非法的身份证号" },
                    { "error_verify_chinese_id_invalidated_mobile", "※手机号非法" },
                    { "ERROR_VERIFY_CODE", "※请输入正确的验证码" },
                    { "error_verify_code_error", "※手机验证码不正确" },
                    { "ErrorAccountnameRuleError", "※用户名不符合规范" },
                    { "ErrorActiveCodeCodeNotExist", "※激活码不存在" },
                    { "ErrorActiveCodeEmpty", "※激活码不能为空" },
                    { "ErrorActiveCodeHasInValidated", "※激活码已失效" },
                    { "ErrorActiveCodeHasUsed", "※激活码已被使用" },
                    { "ErrorActiveCodeUserNotActive", "※账号未激活" },
                    { "ErrorCheckAccountExistsNotExist", "※该账号不存在" },
                    { "ErrorGetIdentifierFormat", "※用户名不能是纯数字，请用字母或字母数字组合的方式" },
                    { "ErrorGetVerifyCodeColdTime", "※验证码冷却时间未到" },
                    { "ErrorGetVerifyCodeUpLimitDay", "※超过验证码的获取次数" },
                    { "ErrorGetVerifyForRegisterMobileExist", "※手机号已被注册" },
                    { "ErrorGetVerifyForResetPassMobileNotExist", "※用户不存在" },
                    { "ErrorInvaildRedeemCode", "※非法的礼品码" },
                    { "ErrorLinkThirdPlatformAccountAlreadyLinked", "※该账号已与游戏角色绑定，\n请更换其他账号" },
                    { "ErrorLoginUserNotExist", "※登录用户不存在" },
                    { "ErrorLoginUserOrPassIncorrect", "※用户名或密码错误" },
                    { "ErrorMobileFormat", "※手机号不正确" },
                    { "ErrorPasswordRuleError", "※密码不符合规范" },
                    { "ErrorRedeemCodeExclus", "※已使用过互斥的礼品码" },
                    { "ErrorRedeemCodeHasUsed", "※已使用过的礼品码" },
                    { "ErrorRedeemoCodeExpired", "※礼品码已过期" },
                    { "ErrorRegisterUserExist", "※用户已被注册" },
                    { "ErrorVerifyChineseIdGuestNotAllow", "※未绑定账号用户无法实名认证" },
                    { "ErrorVerifyChineseIdHasAlreadyVerified", "※用户已实名认证" },
                    { "ErrorVerifyChineseIdInvalidatedId", "※身份证信息不符合规范" },
                    { "ErrorVerifyChineseIdInvalidatedMobile", "※手机号不符合规范" },
                    { "ErrorVerifyCodeError", "※手机验证码不正确" },
                    { "f0239270-c10e-4529-a267-f95172fce3ec", "意见与要求" },
                    { "FAQ.DialogMessage1", "截止2017年8月28日，本游戏支持的系统和设备如下所示。<br/><br/>■支持系统<br/>iOS9以上<br/><br/>■支持设备<br/>iPhone5s<br/>iPad Air（第五代）<br/>iPod touch 6<br/>iPad mini 2<br/>及以后<br/><br/>※在支持的设备上，也可能因为设备的使用状况等原因无法顺利进行游戏。" },
                    { "FAQ.DialogMessage10", "正如注册生日信息时提示的一样，<br/>提交后的生日信息无法更改。<br/><br/>我们努力提供能让未成年人和未成年人监护人安心的服务。<br/><br/>请您谅解。<br/>" },
                    { "FAQ.DialogMessage11", "截止2017年8月28日，本游戏支持的系统和设备如下所示。<br/><br/>■支持系统<br/>Android5.0以上<br/><br/>■支持设备<br/><br/>【SONY】<br/>Xperia XZ<br/>Xperia Z5<br/>Xperia X Performance<br/>Xperia Z3<br/>Xperia X Compact<br/><br/>【 Sharp 】<br/>SH-04H Aquos Zeta<br/>SH-02G Disney Mobile<br/>SHV31 Aquos mini<br/>SH-01G Aquos Zeta<br/>SH-02H Aquos Compact<br/><br/>【 Samsung 】<br/>Galaxy S7 Edge<br/>Galaxy S5<br/>Galaxy S6<br/>Galaxy A8<br/>Galaxy S5 Active<br/><br/>【 Fujitsu 】<br/>F-01F ARROWS" },
                    { "FAQ.DialogMessage12", "如果您购买的物品及水晶无法正常显示，<br/>请确认以下内容<br/><br/>・设备负荷的减轻可能会帮助您解决问题。<br/><br/>\u3000- 重启游戏。<br/>\u3000- 重启设备。<br/>\u3000- 如果您的设备同时运行了多个应用程序，请尝试关闭其他应用程序。<br/><br/>之后在信号良好的环境中尝试连接。<br/> <br/>・由于Google服务端的信号不良，<br/>可能会出现所购道具的反映延迟。" },
                    { "FAQ.DialogMessage2", "若APP运行出现不正常时，请检查以下情况。<br/><br/>・当您使用未支持的设备，<br/>APP环境的变化可能会导致运行不正常的情况。<br/><br/>请在【主页 > 其他 > 咨询 > 常见问题\u3000> 关于本游戏支持的设备】中检查是否支持。<br/><br/>・由于设备储存空间不足，运行可能会出现不正常的情况。<br/><br/>此时，应清理不需要的文件。" },
                    { "FAQ.DialogMessage3", "偶像的服装可以通过解锁回忆纪念板中的新服装获得。<br/><br/>解锁新服装后也没有出现在衣柜中时，<br/>【主页> 其他 > 咨询】中<br/>请向我司求助进行咨询。<br/>" },
                    { "FAQ.DialogMessage4", "如果您购买的物品及水晶无法正常显示，<br/>请确认以下内容<br/><br/>・设备负荷的减轻可能会帮助您解决问题。<br/><br/>\u3000- 重启游戏。<br/>\u3000- 重启设备。<br/>\u3000- 如果您的设备同时运行了多个应用程序，请尝试关闭其他应用程序。<br/><br/>之后在信号良好的环境中尝试连接。<br/> <br/>・由于Apple服务端的信号不良，<br/>可能会出现所购道具的反映延迟。<br/><br/>如遇到「iTunes Store」中显示购买履历游戏中却没有相关记录时，可能是由于商店信号的延迟，请您等待两至三小时，等待游戏中显示。<br/><br/><br/>如果问题依然存在，<br/>请在【主页 > 其他 > 联系客服】中<br/>联系客服。<br/>联系客服时，请提供如下信息：<br/><br/>・支付日期<br/>・支付金额<br/>・购买物品名称<br/>・玩家ID<br/>・玩家名<br/>・心仪的偶像<br/>・「iTunes Store」购入履历截屏记录<br/><br/>※玩家ID可在【主页 > 其他 > 档案】中查看。<br/>" },
                    { "FAQ.DialogMessage5", "您可以在【 主页> 其他 >履历】中<br/>确认物品是否正常获得。<br/><br/>如果发现履历中显示获得的物品不存在，<br/>请一并确认【生写消耗履历】以及【水晶、抽卡券消耗履历】<br/><br/>如果消失的物品没有履历可查询，或查询履历依然无法解决您的问题，<br/>请在【主页 > 其他 > 联系客服】中<br/>联系客服。<br/>" },
                    { "FAQ.DialogMessage6", "无法正常进行账号绑定时，请检查以下情况。<br/><br/>・在检查通讯环境情况之后，请再次尝试进行账号绑定。<br/>・在检查要绑定的SNS账号可以正常使用之后，请再次尝试进行账号绑定。<br/><br/>以上问题检查完毕后仍未得到解决时，<br/>【主页 > 其他 > 联系客服】中<br/>请联系客服。<br/>" },
                    { "FAQ.DialogMessage7", "【主页> 其他 > 演唱会设定 > 调整】<br/>中可以调整节奏时机。<br/><br/>演唱会进行中，若节奏图降落速度快于音乐时，请向加号调节，<br/>反之则向减号调节。<br/>" },
                    { "FAQ.DialogMessage8", "通讯发生错误时，请重设所使用通讯的环境或设备的设定后<br/>具有改善的可能性。<br/>请检查以下情况。<br/><br/>・请检查设备整体的移动数据的通讯设定或该APP的个别设定是否为OFF。<br/>・请检查是否使用了履历中的筛选服务。<br/>・请检查所处通讯环境是否有被限制。<br/>・请尝试在其他通讯环境（Wi-Fi、LTE等）下是否可以游戏。<br/>" },
                    { "FAQ.DialogMessage9", "在不同系统的设备间进行数据储引继时，<br/>可以通过「Twitter绑定」或「RennoTo ID绑定」进行。<br/>预先通过【 主页> 其他 > 账号绑定 】进行账号绑定。<br/><br/>另外，已购入的水晶亦可在不同系统的设备上继承使用。<br/>" },
                    { "FAQ.DialogTitle", "常见问题" },
                    { "FAQ.DialogTitle1", "支持设备" },
                    { "FAQ.DialogTitle10", "关于更改购买道具年龄确认的出生年月" },
                    { "FAQ.DialogTitle2", "游戏运行出现问题" },
                    { "FAQ.DialogTitle3", "衣柜中的衣装无法正常显示" },
                    { "FAQ.DialogTitle4", "购买的物品无法正常显示" },
                    { "FAQ.DialogTitle5", "获得的物品无法正常显示" },
                    { "FAQ.DialogTitle6", "关于账号绑定" },
                    { "FAQ.DialogTitle7", "关于节奏的判定" },
                    { "FAQ.DialogTitle8", "关于网络连接异常" },
                    { "FAQ.DialogTitle9", "关于不同系统间的账号切换" },
                    { "fef5db42-d80b-4b78-bd13-c7a4787e744e", "账号切换中可能出现的故障" },
                    { "HttpSubject.GetDownloadErrorTitle", "下载失败" },
                    { "HttpSubject.GetJumpToTwitterButtonText", "退出游戏" },
                    { "HttpSubject.GetMantenanceTitleText", "维护信息" },
                    { "HttpSubject.GetRecoverableErrorBackToTitleButtonText", "前往标题" },
                    { "HttpSubject.GetRecoverableErrorMessage", "通信发生了错误\n请在信号好的地方重试" },
                    { "HttpSubject.GetRecoverableErrorRetryButtonText", "重试" },
                    { "HttpSubject.GetRecoverableErrorTitle", "通信错误" },
                    { "HttpSubject.GetReOpenAppButtonText", "重启游戏" },
                    { "HttpSubject.GetUnrecoverableErrorMessage", "通信发生了错误\n稍后将返回登录页" },
                    { "HttpSubject.GetUnrecoverableErrorTitle", "通信错误" },
                    { "HttpSubject.GetUpdateDialogTitleText", "版本升级" },
                    { "HttpSubject.GetUpdateTitle", "检测到您的版本过低，\n请点击【前往更新】按钮进行更新。" },
                    { "HttpSubject.GetUpdateYesButton", "前往更新" },
                    { "HttpSubject.GetWarningDialogTitle", "警告" },
                    { "MOBILE_CODE_SEND_WORD", "已经向手机{0}发送了一条验证短信" },
                    { "PackageManager.GetAssetDbExpiredText", "数据已更新" },
                    { "PASSWORD_NOT_EQULE", "※两次密码输入不一致" },
                    { "ServerEventReceiver.GetDefaultCautionBanText", "检测到您的账户有进行过不正当行为。\n该行为对游戏整体服务有影响，\n因此暂时对该账户进行冻结。\n\n【被视为不正当行为的情况】\n・篡改游戏数据与排名\n・通过贩卖、购买将账户转移给他人\n・对游戏中的其他玩家进行攻击。\n\n如果您未进行过以上操作\n烦请您通过「 标题画面」→「联系客服」的方式与客服联系。" },
                    { "ServerEventReceiver.GetDefaultCautionWarningText", "检测到您的账户有进行过不正当行为。\n该行为对游戏整体服务有影响，\n因此暂时对该账户进行冻结。\n\n【被视为不正当行为的情况】\n・篡改游戏数据与排名\n・通过贩卖、购买将账户转移给他人\n・对游戏中的其他玩家进行攻击。\n\n如果您未进行过以上操作\n烦请您通过「 标题画面」→「联系客服」的方式与客服联系。" },
                    { "ServerEventReceiver.GetDefaultMaintenanceText", "维护中" },
                    { "SettingDM.GetContactNo", "取消" },
                    { "SettingDM.GetContactTitle", "内测详情" },
                    { "SupportMailDM.GetEtcContactAddress", "1000000001" },
                    { "SupportMailDM.GetEtcContactBody", "请输入以下信息\n通信状况（3G,Wifi,LTE等）：\n发生日期：\n发生的模块：\n详细症状：\n\n\n\n\n\n\n----------------------------\n※请不要更改以下信息\n日期：{0}\n用户名：{1}\n用户ID：{2}\n客户端信息：{3}/{4}/{5}/{6}\n剩余空间：{7}\n" },
                    { "SupportMailDM.GetEtcContactDateFormat", "年-月-日 时:分:秒" },
                    { "SupportMailDM.GetEtcContactSubect", "其他问题" },
                    { "SupportMailDM.GetGameContactAddress", "1000000001" },
                    { "SupportMailDM.GetGameContactBody", "请输入以下信息\n通信状况（3G,Wifi,LTE等）：\n发生日期：\n发生的模块：\n详细症状：\n\n\n\n\n\n\n----------------------------\n※请不要更改以下信息\n日期：{0}\n用户名：{1}\n用户ID：{2}\n客户端信息：{3}/{4}/{5}/{6}\n剩余空间：{7}\n" },
                    { "SupportMailDM.GetGameContactDateFormat", "年-月-日 时:分:秒" },
                    { "SupportMailDM.GetGameContactSubect", "游戏相关问题" },
                    { "SupportMailDM.GetMigrationContactAddress", "1000000001" },
                    { "SupportMailDM.GetMigrationContactBody", "请输入以下信息\n通信状况（3G,Wifi,LTE等）：\n发生日期：\n发生的模块：\n详细症状：\n\n\n\n\n\n\n----------------------------\n※请不要更改以下信息\n日期：{0}\n用户名：{1}\n用户ID：{2}\n客户端信息：{3}/{4}/{5}/{6}\n剩余空间：{7}\n" },
                    { "SupportMailDM.GetMigrationContactDateFormat", "年-月-日 时:分:秒" },
                    { "SupportMailDM.GetMigrationContactSubect", "数据绑定与继承的问题" },
                    { "SupportMailDM.GetPurchaseContactAddress", "1000000001" },
                    { "SupportMailDM.GetPurchaseContactBody", "请输入以下信息\n通信状况（3G,Wifi,LTE等）：\n发生日期：\n发生的模块：\n详细症状：\n\n\n\n\n\n\n----------------------------\n※请不要更改以下信息\n日期：{0}\n用户名：{1}\n用户ID：{2}\n客户端信息：{3}/{4}/{5}/{6}\n剩余空间：{7}\n" },
                    { "SupportMailDM.GetPurchaseContactDateFormat", "年-月-日 时:分:秒" },
                    { "SupportMailDM.GetPurchaseContactSubect", "充值相关问题" },
                    { "SupportMailDM.GetRequestAddress", "1000000001" },
                    { "SupportMailDM.GetRequestBody", "请输入以下信息\n意见或建议：\n\n\n\n\n\n\n----------------------------\n※以下信息请勿变更\n时间：{0}\n用户名：{1}\n用户账号：{2}\n终端信息：{3}{4}{5}{6}\n剩余容量：{7}\n" },
                    { "SupportMailDM.GetRequestDateFormat", "年-月-日 时:分:秒" },
                    { "SupportMailDM.GetRequestSubect", "意见或建议" },
                    { "SupportMailDM.GetUnkownUserName", "（不明）" },
                    { "TitleDM.ClearUserCache", "游戏中存在不可用的缓存数据\n为了保障您的正常游戏体验\n请点击【确定】以清除该缓存" },
                    { "TitleDM.GetAccountLoginMessage", "{0}正在登录" },
                    { "TitleDM.GetAccountLoginTitle", "{0}登录" },
                    { "TitleDM.GetAppVersionString", "版本{0}" },
                    { "TitleDM.GetCacheClearedMessage", "数据恢复已完成。\n将重启游戏。" },
                    { "TitleDM.GetCacheClearMessage", "使用此功能后依然无法正常游戏时，请联系客服。\n清除缓存后会删除已下载的游戏资源，\n清除缓存之后，需要再次进行资源包的下载。\n确认要清除缓存吗？" },
                    { "TitleDM.GetCacheClearNoButtonText", "取消" },
                    { "TitleDM.GetCacheClearTitle", "清除缓存" },
                    { "TitleDM.GetCacheClearYesButtonText", "确定" },
                    { "TitleDM.GetCapacityShortageMessage", "由于存储空间不足导致下载中断。 \n需要更多存储空间才能继续下载。 \n请退出游戏清理存储空间。 \n待预留出足够空间后再重新启动游戏。" },
                    { "TitleDM.GetCapacityShortageTitle", "内存容量不足" },
                    { "TitleDM.GetConnectionConfirmMessage", "有游戏资源包需要下载，\n建议在wifi环境下下载！" },
                    { "TitleDM.GetConnectionConfirmTitle", "通信确认" },
                    { "TitleDM.GetDataLinkRecoveryConfirmLinkedUser", "同步的数据" },
                    { "TitleDM.GetDataLinkRecoveryConfirmMessage", "您确定要使用以前的数据进行游戏吗？" },
                    { "TitleDM.GetDataLinkRecoveryConfirmTitle", "数据恢复确认" },
                    { "TitleDM.GetDataLinkRecoveryResultMessage", "数据恢复完成\n将使用已恢复的数据进行游戏" },
                    { "TitleDM.GetDataLinkRecoveryResultTitle", "数据恢复" },
                    { "TitleDM.GetDataLinkRecoveryResultUser", "游戏中的数据" },
                    { "TitleDM.GetDataLinkRecoveryUserConfirmCurrentUser", "将要删除的数据" },
                    { "TitleDM.GetDataLinkRecoveryUserConfirmLinkedUser", "今后将要使用的数据" },
                    { "TitleDM.GetDataLinkRecoveryUserConfirmMessage", "已找到与{0}相关联的数据。 \n是否使用以前的数据恢复数据并开始游戏？" },
                    { "TitleDM.GetDataLinkRecoveryUserConfirmWarningMessage", "※请注意当前的数据将被清楚。\n※当前数据中已拥有的水晶将不会累加到以前的数据中。" },
                    { "TitleDM.GetDataLinkReplaceConfirmLinkedUser", "同步的数据" },
                    { "TitleDM.GetDataRecoveryMessage", "数据传输完成\n将使用恢复的数据进行游戏" },
                    { "TitleDM.GetDataRecoveryTitle", "数据接管" },
                    { "TitleDM.GetDownloadResultDialogTitle", "确定" },
                    { "TitleDM.GetDownloadResultMessage", "已完成数据下载" },
                    { "TitleDM.GetExitConfirmMesasge", "确定要退出游戏吗？" },
                    { "TitleDM.GetExitConfirmMesasgeTitle", "注意事项" },
                    { "TitleDM.GetFavoriteIdolMessage", "确定要将{0}设为您中意的偶像吗？" },
                    { "TitleDM.GetFavoriteIdolNo", "取消" },
                    { "TitleDM.GetFavoriteIdolTitle", "确定将其设置为中意偶像" },
                    { "TitleDM.GetFavoriteIdolYes", "确定" },
                    { "TitleDM.GetFirstTitleStrageShortageMessage", "由于存储空间不足导致下载中断。 \n需要更多存储空间才能继续下载。 \n请退出游戏清理存储空间。 \n待预留出足够空间后再重新启动游戏。" },
                    { "TitleDM.GetFirstTitleStrageShortageTitle", "提示" },
                    { "TitleDM.GetGameCenterString", "游戏中心" },
                    { "TitleDM.GetGooglePlayGameServiceString", "谷歌市场游戏服务" },
                    { "TitleDM.GetJasracNumberAndroidString", "JASRAC授权 第9006640036Y45112号" },
                    { "TitleDM.GetJasracNumberIosString", "JASRAC授权 第9006640037Y45112号" },
                    { "TitleDM.GetRennoToGamesCopyrightString", "© RennoToGames" },
                    { "TitleDM.GetRennotoIdApiErrorMessage", "发生系统错误" },
                    { "TitleDM.GetRennotoIdApiErrorTitle", "修复错误" },
                    { "TitleDM.GetRennotoIdLinkedMessage", "该账号与当前数据同步" },
                    { "TitleDM.GetRennotoIdLinkedTitle", "修复错误" },
                    { "TitleDM.GetKlabidLoginFailedMessage", "{0}登录失败" },
                    { "TitleDM.GetKlabidLoginFailedTitle", "修复错误" },
                    { "TitleDM.GetRennotoIdNotLinkedMessage", "该账号没有与任何数据同步" },
                    { "TitleDM.GetRennotoIdNotLinkedTitle", "修复错误" },
                    { "TitleDM.GetRennoToIdString", "可来账号" },
                    { "TitleDM.GetLastLoginAtString", "上次登录时间：{0:yyyy/MM/dd HH:mm:ss}" },
                    { "TitleDM.GetNotifyRecommendDialogTitle", "通知确认" },
                    { "TitleDM.GetPlatformLinkedMessage", "该账号与当前数据同步" },
                    { "TitleDM.GetPlatformLinkedTitle", "修复错误" },
                    { "TitleDM.GetPlatformLoginFailedMessage", "{0}登录失败" },
                    { "TitleDM.GetPlatformLoginFailedTitle", "修复错误" },
                    { "TitleDM.GetPlatformNotLinkedMessage", "该账号没有与任何数据同步" },
                    { "TitleDM.GetPlatformNotLinkedTitle", "修复错误" },
                    { "TitleDM.GetPlatformText", "使用{0}的数据进行恢复" },
                    { "TitleDM.GetRetryConnectingBackToTitleButtonText", "前往标题" },
                    { "TitleDM.GetRetryConnectingMessage", "通信发生了错误\n请在信号好的地方重试" },
                    { "TitleDM.GetRetryConnectingRetryButtonText", "重试" },
                    { "TitleDM.GetRetryConnectingTitle", "通信失败" },
                    { "TitleDM.GetQualenixGakuenCopyrightString", "©QUALENIX GAKUEN" },
                    { "TitleDM.GetSnsCoinFreeString", "无偿" },
                    { "TitleDM.GetSnsCoinPaymentString", "有偿" },
                    { "TitleDM.GetSupportDataLinkRecoveryDialogTitle", "数据接管" },
                    { "TitleDM.GetSuppotDialogTopTitle", "支持" },
                    { "TitleDM.GetTermOfUseNo", "不同意" },
                    { "TitleDM.GetTermOfUseTitle", "用户协议" },
                    { "TitleDM.GetTermOfUseYes", "同意" },
                    { "TitleDM.GetTwitterApiErrorMessage", "发生系统错误" },
                    { "TitleDM.GetTwitterApiErrorTitle", "修复错误" },
                    { "TitleDM.GetTwitterLinkedMessage", "该账号与当前数据同步" },
                    { "TitleDM.GetTwitterLinkedTitle", "修复错误" },
                    { "TitleDM.GetTwitterLoginFailedMessage", "{0}登录失败" },
                    { "TitleDM.GetTwitterLoginFailedTitle", "修复错误" },
                    { "TitleDM.GetTwitterNotLinkedMessage", "该账号没有与任何数据同步" },
                    { "TitleDM.GetTwitterNotLinkedTitle", "修复错误" },
                    { "TitleDM.GetTwitterString", "推特" },
                    { "TitleDM.GetUserIDString", "账号：{0}" }
                }
            }
        };
    }

    /// <summary>
    /// Static helpers over idol data: friendship values come from UserDM.UserIdolFriendshipById,
    /// and love-level stages come from IdolLoveLevelStageMaster.
    /// </summary>
    public static class IdolDM
    {
        /// <summary>
        /// Returns the friendship value stored for the directed pair from fromIdolId to toIdolId,
        /// or 0 when the user has no record for that pair. A stored value of 0 and a missing record
        /// therefore look the same to callers.
        /// </summary>
        public static int GetIdolFriendship(int fromIdolId, int toIdolId)
        {
            // The pair is packed into one int: fromIdolId times IdolFriendshipIdCoefficient, plus
            // toIdolId. Swapping the arguments gives a different id, so the relation is
            // directional. Ids stay distinct per pair only while toIdolId is non-negative and
            // below the coefficient. For a coefficient C, the pairs (1, C) and (2, 0) both give
            // 2C. Integer arithmetic is unchecked by default, so very large ids wrap around
            // instead of throwing.
            int userIdolFriendshipId = fromIdolId * Penguin.DM.Dbapi.Constant.IdolFriendshipIdCoefficient + toIdolId;
            // ContainsKey guards the indexer, so a missing pair yields 0 instead of the
            // KeyNotFoundException a dictionary indexer raises for an absent key.
            return UserDM.UserIdolFriendshipById.ContainsKey(userIdolFriendshipId)
                ? UserDM.UserIdolFriendshipById[userIdolFriendshipId].Friendship
                : 0;
        }

        /// <summary>
        /// Uses the same id scheme and 0 fallback as GetIdolFriendship, but returns the record's
        /// FriendshipLevel rather than its raw friendship value.
        /// </summary>
        public static int GetIdolFriendshipLevel(int fromIdolId, int toIdolId)
        {
            // This formula must match the one in the other two friendship getters. Otherwise the
            // value, level and previous level for one pair would be read from different records.
            int userIdolFriendshipId = fromIdolId * Penguin.DM.Dbapi.Constant.IdolFriendshipIdCoefficient + toIdolId;
            // A missing record gives level 0, which callers cannot tell apart from a record whose
            // level is 0.
            return UserDM.UserIdolFriendshipById.ContainsKey(userIdolFriendshipId)
                ? UserDM.UserIdolFriendshipById[userIdolFriendshipId].FriendshipLevel
                : 0;
        }

        /// <summary>
        /// Reads BeforeFriendshipLevel from the same record that GetIdolFriendshipLevel reads. Both
        /// values for one pair therefore come from one entry and can be compared directly. It also
        /// returns 0 when the pair has no record.
        /// </summary>
        public static int GetBeforeIdolFriendshipLevel(int fromIdolId, int toIdolId)
        {
            // Same packed id as the two getters above; the coefficient and argument order must
            // stay identical here.
            int userIdolFriendshipId = fromIdolId * Penguin.DM.Dbapi.Constant.IdolFriendshipIdCoefficient + toIdolId;
            // Guarded lookup as in the other friendship getters, so an absent pair yields 0 rather
            // than an exception.
            return UserDM.UserIdolFriendshipById.ContainsKey(userIdolFriendshipId)
                ? UserDM.UserIdolFriendshipById[userIdolFriendshipId].BeforeFriendshipLevel
                : 0;
        }

        /// <summary>
        /// Maps an idol id to a love-level stage in two steps. It fetches the user's current
        /// LoveLevel for that idol from the shared state instance, then hands that level to
        /// GetLoveLevelStage. The stage therefore follows whatever the user model holds at call
        /// time.
        /// </summary>
        public static int GetIdolLoveLevelStage(int idolId)
        {
            // Unlike the friendship getters, there is no presence check: the UserIdolByIdolId
            // indexer is used directly, so the idol has to be in the user's data before this is
            // called.
            return GetLoveLevelStage(SelmeVel.State.Inst.UserModel.UserIdolByIdolId[idolId].LoveLevel);
        }

        /// <summary>
        /// Returns the stage of the row whose love_level threshold is the highest one not above
        /// loveLevel. For example, if the master held rows at love_level 1, 10 and 30, a loveLevel
        /// of 15 matches rows 1 and 10. Descending order puts 10 first, so that row's stage is
        /// returned. A loveLevel of 30 or more would return the 30 row.
        /// </summary>
        public static int GetLoveLevelStage(int loveLevel)
        {
            // The clause uses a ? placeholder with loveLevel bound from the argument array. First
            // comes from System.Linq and throws InvalidOperationException on an empty result. That
            // happens when loveLevel is below the smallest love_level in the master.
            return Penguin.DM.Dbapi.IdolLoveLevelStageMaster
                .Select("WHERE love_level <= ? ORDER BY love_level DESC", new object[] {loveLevel}).First().LoveLevelStage;
        }

        /// <summary>
        /// Chooses the row exactly as GetLoveLevelStage does, but returns PackageStage. Keeping the
        /// two queries identical ensures the stage and package stage for one level come from the
        /// same row.
        /// </summary>
        public static int GetLoveLevelPackageStage(int loveLevel)
        {
            // Runs the query anew on each call; nothing is cached here. Like GetLoveLevelStage, it
            // throws from First when no row has love_level at or below loveLevel.
            return Penguin.DM.Dbapi.IdolLoveLevelStageMaster
                .Select("WHERE love_level <= ? ORDER BY love_level DESC", new object[] {loveLevel}).First().PackageStage;
        }
    }
}
