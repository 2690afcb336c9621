/*
 * Static lookup tables of image file names, character source names, audio clip names and language
 * codes, each read by position. Arrays read with the same index must keep the same order:
 * LanguageImageList and VoiceLanguage both run Chinese, Japanese, English, so index 2 yields
 * language_english.png and "en". RoleImageList has nine entries and RoleList seven, so indexes 7
 * and 8 exist only in the image list.
 */
namespace ObjectionApp
{
    public static class ResourceArray
    {
        /// <summary>
        /// 言語切り替えボタンの画像ファイル名のリスト
        /// </summary>
        public static string[] LanguageImageList = ["language_chinese.png", "language_japanese.png", "language_english.png"];

        /// <summary>
        /// 画面下部セリフ切り替え対応の画像ファイル名リスト
        /// </summary>
        public static string[] VoiceStyleImageList = ["action1.png", "action2.png", "action3.png"];

        /// <summary>
        /// BGMボタンの画像ファイル名のリスト
        /// </summary>
        public static string[] BGMImageList = ["bgm_off.png", "bgm_on.png"];

        /// <summary>
        /// キャラ選択ボタンの画像ファイル名のリスト
        /// </summary>
        public static string[] RoleImageList = ["role0.png", "role1.png", "role2.png", "role3.png", "role4.png", "role5.png", "role6.png", "role7.png", "role8.png"];

        /// <summary>
        /// キャラのソース名リスト
        /// </summary>
        public static string[] RoleList = ["mia_fey", "phoenix_wright", "miles_edgeworth", "winston_payne", "manfred", "franziska", "godot"];

        /// <summary>
        /// 再生する音声名のリスト
        /// </summary>
        public static string[] AudioList = ["objection", "holdit", "takethat"];

        /// <summary>
        /// API通信ディレクトリ用の言語コードリスト
        /// </summary>
        public static string[] VoiceLanguage = ["zh", "jp", "en"];
    }
}
