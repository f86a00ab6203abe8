/*
 * Writes the game state to disk and reads it back. Save gathers player and map data from
 * GameManager into one SaveData and writes it to a temporary file. It promotes that file to the
 * main save only if it reads back, keeping the old save as a backup. Load reads the main save and
 * falls back to that backup if the result is null.
 */
using RalbeVex.Public;

public class SaveMgr
{
    private const string SAVEPATH = "save.sav";
    private const string tempSAVEPATH = "tempsave.sav";
    private const string backupSAVEPATH = "backup.sav";

    public SaveData saveData;

    public SaveMgr()
    {
    }

    public void Save()
    {
        // This runs before the inited check, so the player state reaches PlayerPrefs even when
        // nothing else is saved.
        UnityEngine.PlayerPrefs.SetString("playerState", GameManager.Instance.newPlayerState);
        var gm = GameManager.Instance;
        if (!gm.inited)
        {
            return;
        }
        if (saveData == null)
        {
            saveData = new SaveData();
        }
        saveData.playerData = gm.playerDataMgr.playerData;
        saveData.playerData.lastLeftUTCSec = GameManager.GetCurUtcSec();
        saveData.mapData = gm.mapDataMgr.mapData;

        AY_File.WriteToFile(tempSAVEPATH, CommonUtils.SerializePolyObject(saveData), false);

        AY_ItemMgr.SaveItemRecorder();

        // If the temp file cannot be read back, the existing save is left as it is.
        if (CheckTemp())
        {
            var path = AY_File.GetInternalStoragePath() + "/";
            if (System.IO.File.Exists(path + SAVEPATH))
            {
                // Replace moves the previous save into the backup file, which Load reads when the
                // main save yields null.
                System.IO.File.Replace(path + tempSAVEPATH, path + SAVEPATH, path + backupSAVEPATH, true);
            }
            else
            {
                System.IO.File.Move(path + tempSAVEPATH, path + SAVEPATH);
            }
        }
    }

    public void Load()
    {
        GameManager.Instance.newPlayerState = UnityEngine.PlayerPrefs.GetString("playerState", "0");
        saveData = CommonUtils.CreatePolymorphismObjFromFile<SaveData>(SAVEPATH, DataType.Persistent);
        if (saveData == null)
        {
            saveData = CommonUtils.CreatePolymorphismObjFromFile<SaveData>(backupSAVEPATH, DataType.Persistent);
        }
    }

    private bool CheckTemp()
    {
        var obj = CommonUtils.CreatePolymorphismObjFromFile<SaveData>(tempSAVEPATH, DataType.Persistent);
        return obj != null;
    }
}
