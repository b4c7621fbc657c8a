/*
 * Checks that AlbenorPlayerPrefs keeps its pairs as upper-case hex in the file PlayerConfig under
 * the persistent data path and still returns them after TryTerminate, and that PlayerPrefsHelper
 * keeps only its own keys across that restart and can store a whole message under a key and read
 * it back.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class PlayerPrefsTests
{
    [Fact]
    public void PrefsKeepTheirPairsInTheHexFileAcrossARestart()
    {
        Host.Start();
        // A read of a key not yet set, made before any write.
        AlbenorPlayerPrefs.GetString("level");
        AlbenorPlayerPrefs.SetString("name", "Ärne");
        AlbenorPlayerPrefs.SetString("level", "3");
        // The second write replaces the first, so "4" is expected in the file.
        AlbenorPlayerPrefs.SetString("level", "4");
        AlbenorPlayerPrefs.SetString("gone", "1");
        AlbenorPlayerPrefs.DeleteKey("gone");

        // An int count, then UTF key and value pairs, as upper-case hex.
        string hex = File.ReadAllText(Application.persistentDataPath + "/PlayerConfig");
        // Whole pairs of upper-case hex digits only, with nothing else in the file.
        Assert.Matches("^([0-9A-F]{2})+$", hex);
        HexStrMessage file = new HexStrMessage();
        file.SetBuffer(hex);
        Dictionary<string, string> pairs = new Dictionary<string, string>();
        // The leading int says how many key and value pairs follow, each read as two UTF strings.
        for (int count = file.readInt(); count > 0; count--)
        {
            pairs.Add(file.readUTF(), file.readUTF());
        }
        Assert.Equal("Ärne", pairs["name"]);
        Assert.Equal("4", pairs["level"]);
        Assert.False(pairs.ContainsKey("gone"));

        // After the restart, values are expected to come back from the file, and the deleted key
        // stays absent.
        AlbenorPlayerPrefs.TryTerminate();
        Assert.Equal("Ärne", AlbenorPlayerPrefs.GetString("name"));
        Assert.Equal("4", AlbenorPlayerPrefs.GetString("level"));
        Assert.Null(AlbenorPlayerPrefs.GetString("gone"));
    }

    [Fact]
    public void TheStartAllowsTheHelpersKeysOnly()
    {
        Host.Start();
        // Longer than a message's first buffer.
        string script = new string('x', NetworkConfig.MessageBodySize + 100);
        // SCRIPT and USER_SETTING are the helper's own keys, while "Other" and "Direct" are not.
        PlayerPrefsHelper.SaveRaw(PlayerPrefsHelper.SCRIPT, script);
        PlayerPrefsHelper.SaveRaw(PlayerPrefsHelper.USER_SETTING, "volume=3");
        PlayerPrefsHelper.SaveRaw("Other", "x");
        AlbenorPlayerPrefs.SetString("Direct", "y");
        AlbenorPlayerPrefs.TryTerminate();

        Assert.Equal(script, PlayerPrefsHelper.ReadRaw(PlayerPrefsHelper.SCRIPT));
        Assert.Null(AlbenorPlayerPrefs.GetString("Other"));
        // After the restart, "Direct" is gone: ReadRaw gives "" for it where GetString gives null.
        Assert.Equal("", PlayerPrefsHelper.ReadRaw("Direct"));
        PlayerPrefsHelper.Delete("Direct");
        Assert.Null(AlbenorPlayerPrefs.GetString("Direct"));
        // DeleteAll also removes the helper's own keys.
        PlayerPrefsHelper.DeleteAll();
        Assert.Null(AlbenorPlayerPrefs.GetString(PlayerPrefsHelper.SCRIPT));
        Assert.Null(AlbenorPlayerPrefs.GetString(PlayerPrefsHelper.USER_SETTING));
    }

    [Fact]
    public void AMessageSavedUnderAKeyReadsBackFromItsStart()
    {
        Host.Start();
        HexStrMessage message = AlbenorObjectPoolManager.GetFromPool<HexStrMessage>();
        message.InitAsSendMessage();
        message.writeInt(7);
        message.writeUTF("sword");
        PlayerPrefsHelper.SaveMessage(PlayerPrefsHelper.USER_SETTING, message);
        // Returned to the pool only after saving; the read after the restart still finds 7 and
        // "sword".
        AlbenorObjectPoolManager.PutToPool(message);
        AlbenorPlayerPrefs.TryTerminate();

        CustomBufMessage read = PlayerPrefsHelper.ReadMessage(PlayerPrefsHelper.USER_SETTING);
        Assert.Equal(7, read.readInt());
        Assert.Equal("sword", read.readUTF());
        PlayerPrefsHelper.RecycleMessage(read);

        // A missing key or text that is no hex message reads as null.
        Assert.Null(PlayerPrefsHelper.ReadMessage("Missing"));
        // Three hex digits cannot make whole bytes, so this text is no message and ReadMessage
        // gives null.
        PlayerPrefsHelper.SaveRaw(PlayerPrefsHelper.USER_SETTING, "ABC");
        Assert.Null(PlayerPrefsHelper.ReadMessage(PlayerPrefsHelper.USER_SETTING));
    }
}
