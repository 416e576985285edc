/*
 * Static slots for debug info: client version, game data version text and a custom message.
 */
using System;

public static class DebugInfoData
{
  public static Version ClientVersion;
  public static string GameDataVersion = "";
  public static string CustomMsg = "";
}
