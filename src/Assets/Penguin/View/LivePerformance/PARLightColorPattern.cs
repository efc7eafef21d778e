namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// 色を指定しない疑似ランダム発光の色の種類
    /// </summary>
    public enum PARLightColorPattern
    {
        /// <summary>
        /// Each value is the colour count times 10, for example Three = 30 and Fourteen = 140.
        /// </summary>
        One = 10,    //1色
        Two = 20,    //2色
        Three = 30,  //3色
        Four = 40,   //4色
        Five = 50,   //5色
        Six = 60,    //6色
        Seven = 70,  //7色
        Fourteen = 140
    }
}
