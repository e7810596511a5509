/*
 * Maps an emotion animation name to a voice clip for the current role and plays that clip through
 * the audio manager. VoArray picks one of six path arrays by GameManager's role index. Each array
 * holds four clips in the same slot order, so PlayVo only needs the slot number for an emotion.
 */
using UnityEngine;

public class ModelVoice : MonoBehaviour 
{
    /// <summary>
    /// Slot order in every array: 0 for "tp", 1 for "tongku", 2 for "xiangxiakan" and 3 for
    /// "daxiao", as PlayVo reads them.
    /// </summary>
    string[] _voDonaldTrump = { "DonaldTrump/1 - eh", "DonaldTrump/7 - Ouch", "DonaldTrump/4 - Oooh", "DonaldTrump/3 - Aha" };
    string[] _voHarryStyles = { "HarryStyles/7. Harry_Curious", "HarryStyles/4. Harry_Ouch", "HarryStyles/3. Harry_Idle", "HarryStyles/2. Harry_Happy" };
    string[] _voJustinBieber = { "JustinBieber/1. Justin_Curious", "JustinBieber/4. Justin_Ouch", "JustinBieber/2. Justin_Idle", "JustinBieber/3. Justin_Happy" };
    string[] _voOprahWinfrey = { "OprahWinfrey/4. Oprah_Hmmm", "OprahWinfrey/7. Ouch", "OprahWinfrey/5. Oprah_Meh", "OprahWinfrey/6. Aha" };
    string[] _voScarlettJohansson = { "ScarlettJohansson/4. Scarlett_Hmmmm", "ScarlettJohansson/7. Scarlett_Ouch", "ScarlettJohansson/1. Scarlett_laughing", "ScarlettJohansson/5. Scarlett_Aha" };
    string[] _voWillSmith = { "WillSmith/1. Will_Curious", "WillSmith/5. Will_Ouch", "WillSmith/4. Will_Idle", "WillSmith/3. Will_Happy" };

    /// <summary>
    /// Checks the role index against each of the six roles in turn and returns null for any other
    /// value.
    /// </summary>
    private string[] VoArray
    {
        get
        {
			if (GameManager.Instance.RoleIndex == GameManager.Role.DonaldTrump)
            {
                return _voDonaldTrump;
            }
            else if(GameManager.Instance.RoleIndex == GameManager.Role.HarryStyles)
            {
                return _voHarryStyles;
            }
            else if(GameManager.Instance.RoleIndex == GameManager.Role.JustinBieber)
            {
                return _voJustinBieber;
            }
            else if(GameManager.Instance.RoleIndex == GameManager.Role.OprahWinfrey)
            {
                return _voOprahWinfrey;
            }
            else if( GameManager.Instance.RoleIndex == GameManager.Role.ScarlettJohansson)
            {
                return _voScarlettJohansson;
            }
            else if(GameManager.Instance.RoleIndex == GameManager.Role.WillSmith)
            {
                return _voWillSmith;
            }
            return null;
        }
    }
	
    void Start()
    {
		
    }

    void Update()
    {

    }

    public void PlayVo(string emotionName)
    {
        string voName = string.Empty;
        // Only these four names have voices; any other emotion, such as "zhayan" or "1", returns
        // with no sound.
        if (emotionName == "tp")
        {
            voName = this.VoArray[0]; // curious
        }
        else if (emotionName == "tongku")
        {
            voName = this.VoArray[1]; // owch
        }
        else if (emotionName == "xiangxiakan")
        {
            voName = this.VoArray[2];//idle
        }
        else if (emotionName == "daxiao")
        {
            voName = this.VoArray[3];//happy
        }
        else
        {
            return;
        }

        // Playback is skipped for an empty path.
        if (voName == null || string.IsNullOrEmpty(voName))
        {
            return;
        }

        // Paths are relative to a "RoleVo/" folder; a happy clip, for example, becomes "RoleVo/"
        // plus the slot-3 entry of the role's array.
        voName = "RoleVo/" + voName;
        AudioManager.Instance.PlaySoundEffect(voName, 1f, 0f);
    }
}
