/*
 * Generic front ends over BaseRule1 and BaseRule2 that give each kind of call a typed Send method.
 * Send forwards a request, one or two success callbacks and two boolean flags to the inherited
 * SendMain. The variants differ only in what they pass: the plain, Empty and NoAuth kinds pass
 * true for both flags, and the NoGuard kinds pass false for both. The Empty kinds fix the request
 * type to EmptyRequest and pass null. Responses must be reference types implementing
 * IDeserializable with a parameterless constructor, and requests must implement ISerializable.
 */
using System;

namespace SelmeVel
{
    /// <summary>
    /// Single-response form: Send passes the request and one callback to SendMain with both flags
    /// true.
    /// </summary>
    public abstract class Rule<Request, Response1>
    : BaseRule1<Request, Response1>
    where Request : ISerializable
    where Response1 : class, IDeserializable, new()
    {
        /// <summary>
        /// Protected, so instances come only from derived rule classes.
        /// </summary>
        protected Rule()
        {
        }

        public void Send(Request req, System.Action<Response1> onSuccess1)
        {
            SendMain(req, onSuccess1, true, true);
        }
    }

    /// <summary>
    /// Two-response form of Rule: SendMain receives one callback per response type, again with both
    /// flags true.
    /// </summary>
    public abstract class Rule<Request, Response1, Response2>
    : BaseRule2<Request, Response1, Response2>
    where Request : ISerializable
    where Response1 : class, IDeserializable, new()
    where Response2 : class, IDeserializable, new()
    {
        protected Rule()
        {
        }

        public void Send(Request req, System.Action<Response1> onSuccess1, System.Action<Response2> onSuccess2)
        {
            SendMain(req, onSuccess1, onSuccess2, true, true);
        }
    }

    /// <summary>
    /// Same shape as the single-response Rule, but Send passes false for both flags.
    /// </summary>
    public abstract class RuleNoGuard<Request, Response1>
    : BaseRule1<Request, Response1>
    where Request : ISerializable
    where Response1 : class, IDeserializable, new()
    {
        protected RuleNoGuard()
        {
        }

        public void Send(Request req, System.Action<Response1> onSuccess1)
        {
            SendMain(req, onSuccess1, false, false);
        }
    }

    /// <summary>
    /// Two-response counterpart of the previous class, with both flags false.
    /// </summary>
    public abstract class RuleNoGuard<Request, Response1, Response2>
    : BaseRule2<Request, Response1, Response2>
    where Request : ISerializable
    where Response1 : class, IDeserializable, new()
    where Response2 : class, IDeserializable, new()
    {
        protected RuleNoGuard()
        {
        }

        public void Send(Request req, System.Action<Response1> onSuccess1, System.Action<Response2> onSuccess2)
        {
            SendMain(req, onSuccess1, onSuccess2, false, false);
        }
    }

    /// <summary>
    /// The request type is fixed to EmptyRequest, so Send takes only the callback and forwards null
    /// as the request, with both flags true.
    /// </summary>
    public abstract class EmptyRule<Response1>
    : BaseRule1<EmptyRequest, Response1>
    where Response1 : class, IDeserializable, new()
    {
        protected EmptyRule()
        {
        }

        public void Send(System.Action<Response1> onSuccess1)
        {
            SendMain(null, onSuccess1, true, true);
        }
    }

    /// <summary>
    /// Two callbacks and a null request, with both flags true.
    /// </summary>
    public abstract class EmptyRule<Response1, Response2>
    : BaseRule2<EmptyRequest, Response1, Response2>
    where Response1 : class, IDeserializable, new()
    where Response2 : class, IDeserializable, new()
    {
        protected EmptyRule()
        {
        }

        public void Send(System.Action<Response1> onSuccess1, System.Action<Response2> onSuccess2)
        {
            SendMain(null, onSuccess1, onSuccess2, true, true);
        }
    }

    /// <summary>
    /// Null request combined with both flags false.
    /// </summary>
    public abstract class EmptyRuleNoGuard<Response1>
    : BaseRule1<EmptyRequest, Response1>
    where Response1 : class, IDeserializable, new()
    {
        protected EmptyRuleNoGuard()
        {
        }

        public void Send(System.Action<Response1> onSuccess1)
        {
            SendMain(null, onSuccess1, false, false);
        }
    }

    /// <summary>
    /// Two-response form with a null request and both flags false.
    /// </summary>
    public abstract class EmptyRuleNoGuard<Response1, Response2>
    : BaseRule2<EmptyRequest, Response1, Response2>
    where Response1 : class, IDeserializable, new()
    where Response2 : class, IDeserializable, new()
    {
        protected EmptyRuleNoGuard()
        {
        }

        public void Send(System.Action<Response1> onSuccess1, System.Action<Response2> onSuccess2)
        {
            SendMain(null, onSuccess1, onSuccess2, false, false);
        }
    }

    /// <summary>
    /// Send forwards exactly the arguments that Rule's Send does, so at this level the two behave
    /// the same.
    /// </summary>
    public abstract class RuleNoAuth<Request, Response1>
    : BaseRule1<Request, Response1>
    where Request : ISerializable
    where Response1 : class, IDeserializable, new()
    {
        protected RuleNoAuth()
        {
        }

        public void Send(Request req, System.Action<Response1> onSuccess1)
        {
            SendMain(req, onSuccess1, true, true);
        }
    }

    /// <summary>
    /// Two-response form whose arguments again match the corresponding Rule.
    /// </summary>
    public abstract class RuleNoAuth<Request, Response1, Response2>
    : BaseRule2<Request, Response1, Response2>
    where Request : ISerializable
    where Response1 : class, IDeserializable, new()
    where Response2 : class, IDeserializable, new()
    {
        protected RuleNoAuth()
        {
        }

        public void Send(Request req, System.Action<Response1> onSuccess1, System.Action<Response2> onSuccess2)
        {
            SendMain(req, onSuccess1, onSuccess2, true, true);
        }
    }
}
