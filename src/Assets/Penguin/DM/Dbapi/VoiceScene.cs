/*
 * Gives each scene where a voice line can play an explicit number from 1 to 32 with no gaps, so
 * other code must use these exact values. No member has 0, so default(VoiceScene) or an unset
 * field names no scene.
 */
namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>ボイスが再生されるシーンの定義enumです。</para>
    /// </summary>
    public enum VoiceScene
    {
        BackgroundScene = 1,                        // 背景画面
        CardGradeUp = 2,                            // カードランクアップ
        CardImageUnlock = 3,                        // 画像解禁
        CardLevelUp = 4,                            // カードレベルアップ
        CardLevelMax = 5,                           // カードレベルMAX
        DeckScene = 6,                              // デッキボイス
        IdolThumbnailTap = 7,                       // アイドルサムネイルタップ
        LiveDeckChange = 8,                         // ライブ開始時
        LiveStart = 9,                              // ライブ開始
        LiveBeforeMusic = 10,                       // ライブ・楽曲再生後
        LivePreFullCombo = 11,                      // ライブフルコンボ前
        LiveFullCombo = 12,                         // ライブフルコンボ後
        LiveClear = 13,                             // ライブ・クリア時
        LiveGameOver = 14,                          // ライブ・ゲームオーバー時

        /// <summary>
        /// The result scenes come in pairs from 15 to 26, with the singer variant odd and the
        /// no-singer variant even. A rank's pair is 15 + 2 × its position in S, A, B, C, D, E: C is
        /// position 3, giving 21 and 22.
        /// </summary>
        LiveResultSingerRankS = 15,                 // ライブリザルト・歌あり・Sランク
        LiveResultNoSingerRankS = 16,               // ライブリザルト・歌なし・Sランク
        LiveResultSingerRankA = 17,                 // ライブリザルト・歌あり・Aランク
        LiveResultNoSingerRankA = 18,               // ライブリザルト・歌なし・Aランク
        LiveResultSingerRankB = 19,                 // ライブリザルト・歌あり・Bランク
        LiveResultNoSingerRankB = 20,               // ライブリザルト・歌なし・Bランク
        LiveResultSingerRankC = 21,                 // ライブリザルト・歌あり・Cランク
        LiveResultNoSingerRankC = 22,               // ライブリザルト・歌なし・Cランク
        LiveResultSingerRankD = 23,                 // ライブリザルト・歌あり・Dランク
        LiveResultNoSingerRankD = 24,               // ライブリザルト・歌なし・Dランク
        LiveResultSingerRankE = 25,                 // ライブリザルト・歌あり・Eランク
        LiveResultNoSingerRankE = 26,               // ライブリザルト・歌なし・Eランク
        /// <summary>
        /// High score takes 27, just after the last rank pair and outside the odd/even pairing.
        /// </summary>
        LiveResultHighScore = 27,                   // ライブリザルト・ハイスコア

        /// <summary>
        /// Values continue without a gap from 28 to 32.
        /// </summary>
        LoginBonus = 28,                            // ログインボーナスお披露目画面
        StillUnlock = 29,                           // スチル解禁画面
        StoryUnlock = 30,                           // Adventureストーリー解禁画面
        SuitUnlock = 31,                            // 新衣装解禁画面
        UserLevelUp = 32,                           // プレイヤーレベルアップ
    }
}
