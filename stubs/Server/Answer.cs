// Stand-in for the game server's answer (not the real server): result type 0 (the rule's Response1) or
// 1 (Response2) and the body.
using System.Collections.Generic;

namespace Server
{
    public class Answer
    {
        public int ResultType { get; private set; }

        public Dictionary<string, object> Body { get; private set; }

        public static Answer Ok(Dictionary<string, object> body)
        {
            return new Answer { ResultType = 0, Body = body };
        }

        public static Answer Other(Dictionary<string, object> body)
        {
            return new Answer { ResultType = 1, Body = body };
        }
    }
}
