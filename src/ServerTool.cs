/*
 * Holds the game's fixed server settings and turns the device's unique identifier into the numeric
 * user ID sent with server requests.
 */
using System;
using UnityEngine;

public static class ServerTool {
    public static string Service {
        get {
            return service;
        }
    }
    public static string GameName {
        get {
            return gameName;
        }
    }
    public static int Version {
        get {
            return version;
        }
    }
    public static string DataURL {
        get {
            return dataURL;
        }
    }
    #region 자체 서버 설정 적용
    public static string UniqueDataURL {
        get {
            return uniqueDataURL;
        }
    }
    #endregion

    static string service = "makingcharacters";
    static string gameName = "커뮤돌";
    static int version = 97;
    static string dataURL = "http://game-server.example/project/game_data_common/";
    #region 자체 서버 설정 적용
    static string uniqueDataURL = "http://game-server.example/project/game_makingcharacters/";
    #endregion

    #region 자체 서버 설정에 따른 UID 변경
    public static string GetCUID() {
        return ConvertUID(SystemInfo.deviceUniqueIdentifier);
    }

    /// <summary>
    /// Needs at least 15 characters. Each of the first 15 characters becomes digits: a digit stays
    /// as it is, and any other character becomes its code minus 'a'. Example: "3f" gives "3" then
    /// "5", or "35"; an uppercase 'A' gives "-32".
    /// </summary>
    public static string ConvertUID(string o) {
        string trans = o.Substring(0, 15);
        string result = string.Empty;
        for (int a = 0; a < trans.Length; a++) {
            int convertNum = 0;
            if (int.TryParse(o.Substring(a, 1), out convertNum)) {   //UID가 숫자라면
                result += convertNum.ToString();
            }
            else {
                char[] UIDChar = o.Substring(a, 1).ToCharArray();  //UID가 문자라면
                convertNum = UIDChar[0] - 'a';
                result += convertNum.ToString();
            }
        }
        return result;
    }
    #endregion
}
