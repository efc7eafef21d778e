/*
 * Loads Config and then runs the callback synchronously; Restart instead hands the callback to
 * StaticCleaner.Clean as its completion action.
 */
using System;
using SelmeVel;
using SelmeVel.SVAPI;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM {
  public static class IntroDM {
    public static void Initialize(Action callback) {
      Config.Initialize();

      callback();
    }

    public static void Restart(Action callback) {
      StaticCleaner.Clean(
        ()=> {
          callback();
        }
      );
    }
  }
}
