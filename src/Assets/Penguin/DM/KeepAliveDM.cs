/*
 * Sends keep-alive requests and reads the anti-addiction master table for heartbeat frequency and
 * time thresholds.
 */
using System;
using System.Linq;
using SelmeVel;
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using Penguin.DM.SelmeVelDM;
using Penguin.DM.Dbapi;

namespace Penguin.DM {
  public static class KeepAliveDM {
    public static void SendKeepAliveMsg(Action<KeepAliveResponse> onSuceed){
      var keepAliveRequest = new SelmeVel.SVAPI.SendKeepAlive();
      keepAliveRequest.Send(
        new KeepAliveRequest(), 
        res => { onSuceed(res); }
      );
    }

    public static AntiAddictionMaster.Row GetMasterDat(int time) {
      var rows = AntiAddictionMaster.Select("WHERE time <= ? order by time DESC LIMIT 1", time).ToList();
      // The query yields at most one row: the largest time not above the argument. For example,
      // with times 60, 120 and 180, a time of 130 gives row 120, and a time of 30 gives null.
      var row = rows.Count > 0 ? rows[rows.Count - 1] : null;
      return row;
    }

    public static int GetMasterFrequency() {
      var row = AntiAddictionMaster.Get(1);
      return row.HeartBeatTime;
    }

    public static int GetMasterMaxTime() {
      var rows = AntiAddictionMaster.Select("order by time DESC LIMIT 1").ToList();
      // Falls back to 180 when the table is empty.
      var maxTime = rows.Count > 0 ? rows[0].Time : 180;
      return maxTime;
    }
  }
}
