namespace SelmeVel
{
    /// <summary>
    /// ログイン中のユーザの状態 (<see cref="StateObject"/>) の置き場.
    /// </summary>
    public static class State
    {
        public static StateObject Inst { get; private set; }

        public static void Set(StateObject state)
        {
            Inst = state;
        }
    }
}
