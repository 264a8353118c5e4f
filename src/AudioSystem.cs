/*
 * Defines tunable audio timings in a ScriptableObject and an AudioManager that turns gameplay and
 * UI events into sounds. OnEnable subscribes handlers to static events of many game classes. Each
 * handler picks a Sound and one of the Play overloads. These spawn a 3D AudioSource, parented to a
 * transform or placed at a fixed position, copy the Sound's settings onto it, and schedule its
 * destruction. Looping sounds take a condition that fades and destroys them once it is true.
 * Sounds flagged against duplicates are tracked per transform in a static dictionary, which Awake
 * must create before any play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using DG.Tweening;

namespace quicken{

  [CreateAssetMenu]
  public class AudioConstants : ScriptableObject{
    /// <summary>
    /// Delay in seconds before DespawnLater destroys a non-looping source, for example 3 seconds
    /// after it starts.
    /// </summary>
    public int audioSourceLifetime = 3;
    /// <summary>
    /// Seconds over which DespawnWhenRoutine fades a conditional source to zero volume before
    /// destroying it.
    /// </summary>
    public float loopFadeDuration = .5f;
  }
  
  public class AudioManager : MonoBehaviour{

    /// <summary>
    /// While true, every Play overload returns at once for a null Sound, so handlers can pass
    /// optional sounds without checking them.
    /// </summary>
    static bool ignoreMissingSFX = true;
    delegate bool CeaseCondition();
    
    [SerializeField] AudioMixer mixer;
    [SerializeField] AudioMixerGroup masterMixer;
    [SerializeField] AudioMixerGroup sfxMixer;
    [SerializeField] AudioMixerGroup musicMixer;
    [SerializeField] AudioMixerGroup uiMixer;
    
    [SerializeField] AudioConstants constants;

    [SerializeField] AudioMixerSnapshot paused = null;
    [SerializeField] AudioMixerSnapshot unpaused = null;

    [SerializeField] AudioSource backGroundMusicSource = null;

    /// <summary>
    /// Static, so it is shared by every manager instance. Once a transform is recorded for a Sound,
    /// later plays of that Sound on that transform are skipped until its source finishes or is told
    /// to cease.
    /// </summary>
    static Dictionary<Sound, HashSet<Transform>> soundContainers;
    /// <summary>
    /// Looked up through the ServiceLocator on every access, so the hero camera in use at the time
    /// of the hit or kill is used.
    /// </summary>
    Camera cam => ServiceLocator.Get<CameraManager>().herocam;
    UserSettings settings => ServiceLocator.Get<UserSettings>();

    void Awake(){
      // Each Awake replaces the shared dictionary, so records left by an earlier manager do not
      // block plays.
      soundContainers = new Dictionary<Sound, HashSet<Transform>>();
    }

    void OnDestroy(){
      soundContainers.Clear();
    }

    void OnEnable(){
      // Every subscription here has a matching removal in OnDisable, so a disabled manager hears
      // no events. OnFire and OnReload are overloaded, and the event's delegate type picks the
      // overload.
      PauseManager.onPause += OnPause;
      PauseManager.onUnpause += OnUnpause;
      MapLoader.onLoadEnded += OnMapLoadEnded;
      UIAudioHandler.onHover += OnButtonHover;
      UIAudioHandler.onBeginDrag += OnButtonBeginDrag;
      UIAudioHandler.onPress += OnButtonPress;
      WeaponFire.onFire += OnFire;
      FireProjectileEmitter.onFire += OnFire;
      WeaponFire.onJam += OnJam;
      WeaponState.onReloadEnded += OnReload;
      FireProjectileEmitter.onReload += OnReload;
      BlastEvent.onInvoke += OnBlast;
      Projectile.onLaunch += OnLaunch;
      Horn.onHornStart += OnHornStart;
      Horn.onHornEnd += OnHornEnd;
      Trampouline.onJump += OnTrampouline;
      FPSController.onJump += OnJump;
      FPSController.onGroundEnter += OnLand;
      FPSController.onWalk += OnWalk;
      FPSController.onSprintEnter += OnSprint;
      WeaponOverlay.onHit += OnHit;
      WeaponOverlay.onKill += OnKill;
      Collectible.onCollected += OnCollect;
      Mortal.onStunEnter += OnStun;
      Mortal.onChange += OnHealthChange;
      Mortal.onKilled += OnMortalKilled;
      State_Chase.onEnter += OnChaseEnter;
      State_Chase.onVocalize += OnChaseVocalize;
      Door.onStart += OnDoorStart;
      Door.onStop += OnDoorStop;
      ASensorBase.onTrigger += OnSensorTrigger;
      Shockwave.onInvoke += OnSockwave;
      SpawnPoint.onSpawn += OnSpawn;
      GravField.onInit += OnGravFieldInit;
      GravField.onBounce += OnGravFieldBounce;

    }

    void OnDisable(){
      PauseManager.onPause -= OnPause;
      PauseManager.onUnpause -= OnUnpause;
      MapLoader.onLoadEnded -= OnMapLoadEnded;
      UIAudioHandler.onHover -= OnButtonHover;
      UIAudioHandler.onBeginDrag -= OnButtonBeginDrag;
      UIAudioHandler.onPress -= OnButtonPress;
      WeaponFire.onFire -= OnFire;
      FireProjectileEmitter.onFire -= OnFire;
      WeaponFire.onJam -= OnJam;
      WeaponState.onReloadEnded -= OnReload;
      FireProjectileEmitter.onReload -= OnReload;
      BlastEvent.onInvoke -= OnBlast;
      Projectile.onLaunch -= OnLaunch;
      Horn.onHornStart -= OnHornStart;
      Horn.onHornEnd -= OnHornEnd;
      Trampouline.onJump -= OnTrampouline;
      FPSController.onJump -= OnJump;
      FPSController.onGroundEnter -= OnLand;
      FPSController.onWalk -= OnWalk;
      FPSController.onSprintEnter -= OnSprint;
      WeaponOverlay.onHit -= OnHit;
      WeaponOverlay.onKill -= OnKill;
      Collectible.onCollected -= OnCollect;
      Mortal.onStunEnter -= OnStun;
      Mortal.onChange -= OnHealthChange;
      Mortal.onKilled -= OnMortalKilled;
      State_Chase.onEnter -= OnChaseEnter;
      State_Chase.onVocalize -= OnChaseVocalize;
      Door.onStart -= OnDoorStart;
      Door.onStop -= OnDoorStop;
      ASensorBase.onTrigger -= OnSensorTrigger;
      Shockwave.onInvoke -= OnSockwave;
      SpawnPoint.onSpawn -= OnSpawn;
      GravField.onInit -= OnGravFieldInit;
      GravField.onBounce -= OnGravFieldBounce;
    }

    void Start(){
      // Passing null moves to the unpaused snapshot without playing the unpause sound.
      OnUnpause(null);
      // Converts each linear setting to decibels for the exposed mixer parameter: 1 gives 0 dB,
      // 0.5 about -6 dB, 0.1 gives -20 dB.
      mixer.SetFloat("masterVolume", Mathf.Log10(settings.masterVolume)*20);
      mixer.SetFloat("sfxVolume", Mathf.Log10(settings.sfxVolume)*20);
      mixer.SetFloat("musicVolume", Mathf.Log10(settings.musicVolume)*20);
      mixer.SetFloat("uiVolume", Mathf.Log10(settings.uiVolume)*20);
    }

    void OnPause(PauseManager pauseManager){
      paused.TransitionTo(.0f);
      if(pauseManager != null){
        // The pause sound plays only on the first level of pausing, not on nested pauses.
        if(pauseManager.pauseDepth == 1)
          Play(uiMixer, pauseManager.pauseAudio, transform);
      }
    }

    void OnUnpause(PauseManager pauseManager){
      unpaused.TransitionTo(.0f);
      if(pauseManager != null){
        // The unpause sound plays only once every pause level has been left.
        if(pauseManager.pauseDepth == 0){
          Play(uiMixer, pauseManager.unpauseAudio, transform);
        }
      }
    }
    void OnMapLoadEnded(MapConfig mapConfig){
      // Reuses the one music source, so a new map's audio replaces whatever clip was playing. That
      // source is never despawned.
      Play(musicMixer, mapConfig.audio, backGroundMusicSource);
    }

    void OnFire(WeaponFire obj){
      // The null-conditional gives a null Sound when the weapon has no audio config, and Play
      // skips it.
      Play(sfxMixer, obj.weapon.audio?.onFire, obj.controller.transform);
    }

    void OnButtonHover(UIAudioHandler uiElement){
      Play(uiMixer, uiElement.hoverAudio, transform);
    }

    void OnButtonBeginDrag(UIAudioHandler uiElement){
      Play(uiMixer, uiElement.dragAudio, transform);
    }

    void OnButtonPress(UIAudioHandler uiElement){
      Play(uiMixer, uiElement.pressAudio, transform);
    }

    void OnFire(FireProjectileEmitter emitter){
      // Checked here because emitter.audio.onFire is read without a null-conditional.
      if(emitter.audio != null)
        Play(sfxMixer, emitter.audio.onFire, emitter.transform);
    }

    void OnJam(WeaponFire obj){
      Play(sfxMixer, obj.weapon.audio?.onJam, obj.controller.transform);
    }

    void OnReload(WeaponConfig weapon, WeaponController controller){
      Play(sfxMixer, weapon.audio?.onReload, controller.transform);
    }

    void OnReload(FireProjectileEmitter emitter){
      if(emitter.audio != null)
        Play(sfxMixer, emitter.audio.onReload, emitter.transform);
    }

    void OnBlast(BlastEvent blast){
      Play(sfxMixer, blast.config.audio, blast.epicenter);
    }

    void OnLaunch(Projectile projectile){
      Play(sfxMixer, projectile.projectileConfig.audio, projectile.transform);
    }

    void OnHornStart(Horn horn){
      // Loops until the horn is inactive, then fades out.
      Play(sfxMixer, horn.hornLoopAudio, horn.transform, () => !horn.isActive );
    }

    void OnHornEnd(Horn horn){
      Play(sfxMixer, horn.hornEndAudio, horn.transform);
    }

    void OnTrampouline(Trampouline obj){
      Play(sfxMixer, obj.audio, obj.transform);
    }
    void OnJump(FPSController controller, FPSController.JumpType jumpType){
      Sound audio = null;
      switch (jumpType){
        case FPSController.JumpType.GroundJump: audio = controller.owner.config.audio?.jump; break;
        case FPSController.JumpType.AirJump: audio = controller.owner.config.audio?.airJump; break;
        case FPSController.JumpType.WallJump: audio = controller.owner.config.audio?.wallJump; break;
        case FPSController.JumpType.TrampoulineJump: audio = controller.owner.config.audio?.trampoulineJump; break;
        // Any jump type not listed throws instead of playing nothing.
        default: throw new System.NotImplementedException($"Unkown jump type '{jumpType}'" );
      }

      // Played at a fixed position, so the source stays where the jump began and does not follow
      // the controller.
      Play(sfxMixer, audio, controller.transform.position);
    }

    void OnLand(FPSController obj){
      Play(sfxMixer, obj.owner.config.audio?.land, obj.transform.position);
    }

    void OnWalk(FPSController obj){
      Play(sfxMixer, obj.owner.config.audio?.walkLoop, obj.transform, () => !obj.isWalking);
    }

    void OnSprint(FPSController obj){
      Play(sfxMixer, obj.owner.config.audio?.sprintEnter, obj.transform);
      // Two separate sources: a one-shot for entering the sprint and a loop that fades once
      // sprinting stops.
      Play(sfxMixer, obj.owner.config.audio?.sprintLoop, obj.transform, () => !obj.isSprinting);
    }

    void OnHit(WeaponOverlay weaponOverlay){
      // Attached to the hero camera, so with full 3D blend it is heard at the camera's position.
      Play(sfxMixer, weaponOverlay.hitAudio, cam.transform);
      
    }

    void OnKill(WeaponOverlay weaponOverlay){
      Play(sfxMixer, weaponOverlay.killAudio, cam.transform);
    }

    void OnCollect(Collectible obj, Critter collector){
      // Not parented to the collectible, so the source is unaffected if the collectible object is
      // removed.
      Play(sfxMixer, obj.audio, obj.transform.position);
    }

    void OnStun(Mortal obj){
      Play(sfxMixer, obj.owner.config.audio?.stunned, obj.transform);
    }

    void OnHealthChange(MortalEvent obj){
      var audioConfig = obj.context.owner.config.audio;
      var hurt = audioConfig?.hurt;
      var badHurt = audioConfig?.hurtBad;
      var death = audioConfig?.death;
      // Only damage above zero plays a sound.
      if(obj.damage > 0){
        // A lethal hit plays no hurt sound when a death sound exists, leaving it to
        // OnMortalKilled. Without a death sound, lethal hits still play a hurt sound.
        if(!death || !obj.isLethal){
          // With health at 0.4 and a bad-hurt sound set, the bad-hurt sound plays and the plain
          // hurt sound is skipped. At 0.6 the plain hurt sound plays.
          if(badHurt && obj.context.healthPercent < .5f){
            Play(sfxMixer, badHurt, obj.context.transform);
            return;
          }
          Play(sfxMixer, hurt, obj.context.transform);
        }
      }
    }

    void OnMortalKilled(Mortal obj){
      var sound = obj.owner.config.audio?.death;
      if(sound){
        // Placed at the owner's position instead of parented, so the sound is not tied to the
        // dying object.
        Play(sfxMixer, sound, obj.owner.transform.position);
      }
    }

    void OnChaseEnter(State_Chase obj){
      var critter = obj.FSM.monster.self;
      Play(sfxMixer, critter.config.audio?.alerted, critter.transform);
    }

    void OnChaseVocalize(State_Chase obj){
      var critter = obj.FSM.monster.self;
      Play(sfxMixer, critter.config.audio?.vocalize, critter.transform);
    }

    void OnDoorStart(Door door){
      Play(sfxMixer, door.liftStartAudio, door.transform);
      // The moving loop fades once the door stops; the stop sound comes from OnDoorStop.
      Play(sfxMixer, door.liftMovingAudio, door.transform, () => !door.IsMoving);
    }

    void OnDoorStop(Door door){
      Play(sfxMixer, door.liftStopAudio, door.transform);
    }

    void OnSensorTrigger(ASensorBase sensor){
      Play(sfxMixer, sensor.triggerAudio, sensor.transform);
    }

    void OnSockwave(Shockwave shockwave){
      Play(sfxMixer, shockwave.audio, shockwave.transform);
    }

    void OnSpawn(SpawnPoint spawnPoint){
      Play(sfxMixer, spawnPoint.audio, spawnPoint.GetSpawnPositon());
    }

    void OnGravFieldInit(GravField gravField){
      Play(sfxMixer, gravField.idleAudio, gravField.transform);
    }

    void OnGravFieldBounce(GravField gravField){
      Play(sfxMixer, gravField.bounceAudio, gravField.transform);
    }

    /// <summary>
    /// Copies every setting of the Sound onto the given source and renames its object before
    /// starting playback. The other overloads use it to configure sources they create, and music
    /// uses it directly on a reused source.
    /// </summary>
    void Play(AudioMixerGroup mixer, Sound sfx, AudioSource source){
      if(!sfx && ignoreMissingSFX)
        return;
      source.name = $"sfx ({sfx.name})";
      source.outputAudioMixerGroup = mixer;
      source.clip = sfx.clip;
      source.pitch = sfx.pitch;
      source.volume = sfx.volume;
      source.loop = sfx.loop;

      source.priority = sfx.priority;
      source.minDistance = sfx.minDistance;
      source.maxDistance = sfx.maxDistance;
      source.dopplerLevel = sfx.dopplerLevel;
      
      source.Play();
    }

    void Play(AudioMixerGroup mixer, Sound sfx, Transform parent){
      if(!sfx && ignoreMissingSFX)
        return;
      
      // Returns before creating anything, so a cancelled play leaves no source behind.
      if(CancelDueToBeingDuplicate(sfx, parent))
        return;

      var source = CreateSource(mixer);
      // As a child of the parent, the source follows it and is destroyed with it. The release
      // condition then sees a destroyed source.
      source.transform.SetParent(parent);
      source.transform.localPosition = Vector3.zero;
      Play(mixer, sfx, source);

      // Must run after Play, because it reads the loop flag that Play copied from the Sound.
      DespawnLater(source);
      // Once finished, the source no longer holds its transform against duplicates.
      ReleaseWhen(sfx, parent, () => !source || !source.isPlaying);
    }

    void Play(AudioMixerGroup mixer, Sound sfx, Transform parent, CeaseCondition ceaseCondition){
      if(!sfx && ignoreMissingSFX)
        return;
      
      if(CancelDueToBeingDuplicate(sfx, parent))
        return;

      var source = CreateSource(mixer);
      source.transform.SetParent(parent);
      source.transform.localPosition = Vector3.zero;
      Play(mixer, sfx, source);
      
      // Looping sources are ended by the condition rather than by the fixed lifetime.
      DespawnWhen(source, ceaseCondition);
      // Once told to cease, the source no longer holds its transform against duplicates.
      ReleaseWhen(sfx, parent, ceaseCondition);
    }

    void Play(AudioMixerGroup mixer, Sound sfx, Vector3 position){
      if(!sfx && ignoreMissingSFX)
        return;
      // No duplicate check and no parent: every call makes a new source at a fixed world position.
      var source = CreateSource(mixer);
      source.transform.position = position;
      Play(mixer, sfx, source);

      DespawnLater(source);
    }
  
    AudioSource CreateSource(AudioMixerGroup mixer){
      var go = new GameObject("sfx (unset)");
      var source = go.AddComponent<AudioSource>();
      source.outputAudioMixerGroup = mixer;
      // Fully 3D, so volume and panning depend on distance from the listener within the Sound's
      // min and max distance.
      source.spatialBlend = 1.0f;
      return source;
    }

    void DespawnLater(AudioSource instance){
      // Looping sources are left alive here; only the conditional overload ends them.
      if(instance.loop)
        return;
      
      // The float overload of Destroy takes the integer lifetime as seconds.
      Destroy(instance.gameObject, constants.audioSourceLifetime);
    }

    void DespawnWhen(AudioSource instance, CeaseCondition ceaseWhen){
      StartCoroutine(DespawnWhenRoutine(instance, ceaseWhen));
    }

    IEnumerator DespawnWhenRoutine(AudioSource instance, CeaseCondition ceaseWhen){
      // The condition is first tested at the end of the frame the sound started in.
      yield return new WaitForEndOfFrame();
      yield return new WaitUntil(() => ceaseWhen());
      // The DOTween fade lowers the volume to zero over loopFadeDuration, then the object is
      // destroyed. With 0.5, a loop dies half a second after its condition turns true.
      instance.DOFade(0, constants.loopFadeDuration).OnComplete(() => Destroy(instance.gameObject));
    }

    void ReleaseWhen(Sound sfx, Transform parent, CeaseCondition released){
      // Only flagged sounds were recorded by CancelDueToBeingDuplicate, so only they need
      // releasing.
      if(sfx.preventDuplicatesOnTransforms)
        StartCoroutine(ReleaseWhenRoutine(sfx, parent, released));
    }

    IEnumerator ReleaseWhenRoutine(Sound sfx, Transform parent, CeaseCondition released){
      // Tested first at the end of the frame, as the despawn does.
      yield return new WaitForEndOfFrame();
      yield return new WaitUntil(() => released());
      // Only the transform is removed; the Sound's set stays in the dictionary even when empty.
      if(soundContainers.TryGetValue(sfx, out var parents))
        parents.Remove(parent);
    }

    bool CancelDueToBeingDuplicate(Sound sfx, Transform parent){
      // Sounds without this flag always play. The first play on a transform records it, and any
      // later one is cancelled until that play is released.
      if(sfx.preventDuplicatesOnTransforms){
        if(soundContainers.ContainsKey(sfx)){
          if(soundContainers[sfx].Contains(parent)){
            // cancel because a sound is already playing that is attached to this transform
            return true;
          }
        } else {
          // The set for a Sound is created lazily on its first flagged play.
          soundContainers.Add(sfx, new HashSet<Transform>());
        }
        soundContainers[sfx].Add(parent);
        return false;
      }
      return false;
    }
  }
}
