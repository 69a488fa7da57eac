/*
 * Plays the game's background track and its machine and interface effect sounds from
 * inspector-assigned clips on two audio sources. The background source is enabled only when the
 * PlayBacktrack setting allows it. It is held off for a short delay on the first game run and can
 * be silenced temporarily, with Update restoring it on a timer. Effects share one machine source,
 * so each new effect replaces the one playing, and every effect play is gated by the
 * PlayOtherSounds setting.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioSource audioSourceMachinesSound;

    public AudioSource audioSourceBackTrack;
    public AudioClip audioClipSetMachine;
    public AudioClip audioClipTurning;
    public AudioClip audioClipMilling;
    public AudioClip audioClipTurningCNC;
    public AudioClip audioClipFlatGrinding;
    public AudioClip audioClipDrilling;
    public AudioClip audioClipRoundGrinding;
    public AudioClip audioClipVerticalMachiningCenter;
    public AudioClip audioClipLatheBoringMachiningCenter;
    public AudioClip audioClipHorizontalBoringMachine;
    public AudioClip audioClipSheetPress;
    public AudioClip audioClipClearMachineBox;
    public AudioClip audioClipRepairMachine;
    public AudioClip audioClipChoiseMachine2Order;
    public AudioClip audioClipLaserCutingMachine;
    public AudioClip audioClipCrankPressMachine;
    public AudioClip audioClipBandSawMachine;
    public AudioClip audioClipMachineImprovement;
    public AudioClip audioClipOrderReward;

    public const float MACHINE_SOUND_VOLUME = 0.2f;
    public const float SETMACHINE_SOUND_VOLUME = 0.7f;
    public const float CLEAR_BOX_SOUND_VOLUME = 1f;
    public const float CHOICE_MACHINE_4_ORDER_VOLUME = 0.5f;

    /// <summary>
    /// False on the first game run until BACKTRACK_DELAY seconds pass in Update.
    /// </summary>
    protected bool enableBackTrach = true;
    public const float BACKTRACK_DELAY = 1f;
    protected float backTrackDelayCounter = 0;

    /// <summary>
    /// Volume saved by MuteBacktrackSound and restored on unmute.
    /// </summary>
    protected float soundVolume = 1f;
    protected bool soundIsMuted = false;
    protected float muteCounter = 0f;
    /// <summary>
    /// Seconds after which a mute lifts on its own.
    /// </summary>
    public const float MUTE_SOUND_TIMER = 40f;

    private static SoundManager instance;

    /// <summary>
    /// Finds the scene instance once and caches it; FindObjectsOfTypeAll also sees inactive
    /// objects. If none exists, indexing the empty array throws, the exception is swallowed and
    /// null is returned.
    /// </summary>
    public static SoundManager Instance()
    {
        if (!instance)
        {
            try
            {
                instance = Resources.FindObjectsOfTypeAll<SoundManager>()[0];
                if (!instance)
                {
                    Debug.LogError("SoundManager не найден");
                }
            }
            catch
            {

            }
        }
        return instance;
    }

    public void InitBacktrackSound()
    {
        // The source plays only when both the user setting and the first-run delay allow it.
        audioSourceBackTrack.enabled = (SettingManager.Instance.PlayBacktrack && enableBackTrach);
    }

    /// <summary>
    /// Stores the current volume before zeroing it and restarts the 40-second countdown that Update
    /// uses to unmute.
    /// </summary>
    public void MuteBacktrackSound()
    {
        soundIsMuted = true;
        soundVolume = audioSourceBackTrack.volume;

        audioSourceBackTrack.volume = 0;
        muteCounter = 0;
    }

    public void UnMuteBacktrackSound()
    {
        soundIsMuted = false;
        audioSourceBackTrack.volume = soundVolume;
        muteCounter = 0f;
    }

    protected void Start()
    {
        // On a first run the track stays off and Update enables it after the delay; otherwise it
        // starts here.
        enableBackTrach = !Singleton.IsFirstRunGame;
        InitBacktrackSound();
    }

    protected void Update()
    {
        if (enableBackTrach == false)
        {
            // Time.deltaTime is scaled time, so both timers pause while Time.timeScale is 0.
            backTrackDelayCounter += Time.deltaTime;
            if (backTrackDelayCounter >= BACKTRACK_DELAY)
            {
                enableBackTrach = true;
                InitBacktrackSound();
            }
        }

        if (soundIsMuted == true)
        {
            muteCounter += Time.deltaTime;
            // At 60 frames per second, for example, the track comes back after about 2400 frames.
            if (muteCounter >= MUTE_SOUND_TIMER)
            {
                UnMuteBacktrackSound();
            }
        }
    }

    protected AudioClip GetMachineWorkSound(MachineDescription.KindOfMachine _kindOfMachine)
    {
        AudioClip retAudioClip = null;

        // Kinds without their own clip reuse a similar one: the five-axis centre uses milling, the
        // automatic lathe and CNC pipe cutter use CNC turning, guillotine shears use the sheet
        // press, and the robotic line uses the vertical centre. Any kind not listed yields null.
        switch (_kindOfMachine)
        {
            case MachineDescription.KindOfMachine.Turning: retAudioClip = audioClipTurning; break;
            case MachineDescription.KindOfMachine.Milling: retAudioClip = audioClipMilling; break;
            case MachineDescription.KindOfMachine.TurningCNC: retAudioClip = audioClipTurningCNC; break;
            case MachineDescription.KindOfMachine.FlatGrinding: retAudioClip = audioClipFlatGrinding; break;
            case MachineDescription.KindOfMachine.Drilling: retAudioClip = audioClipDrilling; break;
            case MachineDescription.KindOfMachine.RoundGrinding: retAudioClip = audioClipRoundGrinding; break;
            case MachineDescription.KindOfMachine.VerticalMachiningCenter: retAudioClip = audioClipVerticalMachiningCenter; break;
            case MachineDescription.KindOfMachine.LatheBoringMachiningCenter: retAudioClip = audioClipLatheBoringMachiningCenter; break;
            case MachineDescription.KindOfMachine.HorizontalBoringMachine: retAudioClip = audioClipHorizontalBoringMachine; break;
            case MachineDescription.KindOfMachine.FiveAxialMachiningCenter: retAudioClip = audioClipMilling; break;
            case MachineDescription.KindOfMachine.SheetPress: retAudioClip = audioClipSheetPress; break;
            case MachineDescription.KindOfMachine.LaserCuttingMachine: retAudioClip = audioClipLaserCutingMachine; break;
            case MachineDescription.KindOfMachine.CrankPress: retAudioClip = audioClipCrankPressMachine; break;
            case MachineDescription.KindOfMachine.BandSawMachine: retAudioClip = audioClipBandSawMachine; break;
            case MachineDescription.KindOfMachine.AutomaticLathe: retAudioClip = audioClipTurningCNC; break;
            case MachineDescription.KindOfMachine.GuillotineShears: retAudioClip = audioClipSheetPress; break;
            case MachineDescription.KindOfMachine.PipecuttingMachineCNC: retAudioClip = audioClipTurningCNC; break;
            case MachineDescription.KindOfMachine.RoboticProductionLine: retAudioClip = audioClipVerticalMachiningCenter; break;
        }

        return retAudioClip;
    }

    protected void PlayMachineSound(AudioClip _audioClip, float _volume = MACHINE_SOUND_VOLUME)
    {
        // Unmutes here because StopMachineWorkSound only mutes the source, and setting the clip
        // replaces any effect still playing.
        audioSourceMachinesSound.volume = _volume;
        audioSourceMachinesSound.clip = _audioClip;
        audioSourceMachinesSound.mute = false;
        audioSourceMachinesSound.Play();
    }

    public void StopMachineSound()
    {
        // The Unity null check guards against an unassigned or destroyed source.
        if (audioSourceMachinesSound && audioSourceMachinesSound.isPlaying)
        {
            audioSourceMachinesSound.Stop();
        }

    }

    public void PlayMachineStateSound(MachineDescription.KindOfMachine _kindOfMachine, bool _isRepaired = false)
    {
        AudioClip audioClip;
        // A repair always plays the repair clip, whatever the machine kind.
        if (_isRepaired == true)
        {
            audioClip = audioClipRepairMachine;
        }
        else
        {
            audioClip = GetMachineWorkSound(_kindOfMachine);
        }
        PlayMachineStateSound(audioClip);
    }

    public void PlayMachineStateSound(AudioClip _machineWorkSound)
    {
        if (SettingManager.Instance.PlayOtherSounds == true)
        {
            // A null clip, as for an unmapped machine kind, plays nothing.
            if (_machineWorkSound)
            {
                PlayMachineSound(_machineWorkSound, MACHINE_SOUND_VOLUME);
            }
        }
    }

    public void StopMachineWorkSound()
    {
        // Mutes without stopping, so the clip keeps running silently until the next
        // PlayMachineSound or StopMachineSound.
        audioSourceMachinesSound.mute = true;
    }

    public void PlayMachineSetPos()
    {
        if (SettingManager.Instance.PlayOtherSounds == true)
        {
            PlayMachineSound(audioClipSetMachine, SETMACHINE_SOUND_VOLUME);
        }
    }

    public void PlayClearBox()
    {
        if (SettingManager.Instance.PlayOtherSounds == true)
        {
            PlayMachineSound(audioClipClearMachineBox, CLEAR_BOX_SOUND_VOLUME);
        }
    }

    public void PlayChoiseMachine2Order()
    {
        if (SettingManager.Instance.PlayOtherSounds == true)
        {
            PlayMachineSound(audioClipChoiseMachine2Order, CHOICE_MACHINE_4_ORDER_VOLUME);
        }
    }

    /// <summary>
    /// The improvement and order-reward sounds reuse the order-choice volume of 0.5.
    /// </summary>
    public void PlayMachineImprovement()
    {
        if (SettingManager.Instance.PlayOtherSounds == true)
        {
            PlayMachineSound(audioClipMachineImprovement, CHOICE_MACHINE_4_ORDER_VOLUME);
        }
    }

    public void PlayOrderReward()
    {
        if (SettingManager.Instance.PlayOtherSounds == true)
        {
            PlayMachineSound(audioClipOrderReward, CHOICE_MACHINE_4_ORDER_VOLUME);
        }
    }

}
