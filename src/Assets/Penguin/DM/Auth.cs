/*
 * Handles startup authentication and login against the server. Start logs an existing user
 * straight in. For a new install, it races an optional timeout against the platform game service
 * state query, and a shared flag lets only the first of the two proceed. That winner either runs
 * the first-launch flow and then logs in, or migrates a linked platform account. Login replaces
 * the global State with the login response and tags the crash reporter with the user id before
 * invoking the caller's callback.
 */
using System;
using SelmeVel;
using SelmeVel.Structure;
using Penguin;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    public static class Auth
    {

        /// <summary>
        /// Logged in means a global State instance exists, which Login installs.
        /// </summary>
        public static bool IsLoggedIn
        {
            get
            {
                return State.Inst != null;
            }
        }

        /// <summary>
        /// onFirst receives a continuation and must call it for login to happen. startTimeout
        /// receives the action to run when its timer fires.
        /// </summary>
        public static void Start(Action onLogin, Action onLink, Action<Action> onFirst, Action<Action> startTimeout = null, Action abortTimeout = null)
        {
            if (UserKey.HasCreatedUser)
            {
                Login(onLogin);
            }
            else
            {
                // Captured by both the timeout callback and the GetState callback. Whichever runs
                // first sets it, and the later one returns without acting.
                bool callbackRan = false;

                if (startTimeout != null)
                {
                    startTimeout(() =>
                    {
                        if (callbackRan)
                        {
                            return;
                        }
                        callbackRan = true;

                        onFirst(() =>
                        {
                            Login(() =>
                            {
                                onLogin();
                            });
                        });
                    });
                }

                PlatformGameService.GetState(
                    state =>
                    {
                        // The timer is aborted whenever the state arrives, even if the timeout has
                        // already won the race.
                        if (abortTimeout != null)
                        {
                            abortTimeout();
                        }
                        if (callbackRan)
                        {
                            return;
                        }
                        callbackRan = true;

                        // For any state other than Linked, the first-launch flow runs and then a
                        // login. Only NotLinked additionally attempts platform linking before
                        // onLogin. Linked skips login here and hands control to onLink after
                        // Migrate.
                        if (state != PlatformGameServiceDM.State.Linked)
                        {
                            onFirst(
                                () => Login(
                                    () => 
                                    {
                                        if(state == PlatformGameServiceDM.State.NotLinked)
                                        {
                                            PlatformGameServiceDM.LinkOnStartUp(onLogin);
                                        }
                                        else
                                        {
                                            onLogin();
                                        }
                                    }
                                )
                            );
                        }
                        else
                        {
                            PlatformGameService.Migrate();
                            onLink();
                        }
                    },
                    null
                );
            }
        }

        public static void Login(Action callback)
        {
            // A relogin carries over the existing DebugState, which is read from State.Inst when
            // the response arrives. A first login starts with none.
            if (IsLoggedIn)
            {
                DMHttpApi.Login(
                    res_login =>
                    {
                        State.Set(new StateObject(res_login, State.Inst.DebugState));
                        // The user id is pushed after State.Set, so it is read once the new login
                        // state is in place.
                        SmartBeatSelmeVel.SetUserId(UserDM.UserId.ToString());

                        callback();
                    }
                );
            }
            else
            {
                DMHttpApi.Login(
                    res_login =>
                    {
                        State.Set(new StateObject(res_login, null));
                        SmartBeatSelmeVel.SetUserId(UserDM.UserId.ToString());
                        callback();
                    }
                );
            }
        }

        public static void LoginIfCreated(Action callback)
        {
            // Without a created user, the callback still runs, just without logging in. An already
            // logged-in session also skips Login.
            if (UserKey.HasCreatedUser && !IsLoggedIn)
            {
                Login(callback);
            }
            else
            {
                callback();
            }
        }
    }
}
