/*
 * Brings the game up in four reported stages run as a coroutine: ads, screens, purchases, then the
 * rest. Each stage is reported as started, waits one frame, does its work and is reported as
 * finished. A reactive selected world, starting at the first world model, is handed to the screens
 * part. It also drives the background (a sprite or an instantiated object), the menu terrain
 * material and the background audio. Music follows the musicEnabled setting, and the start screen
 * is shown last. MainControllerCommonArgs bundles the scene objects and data the coroutine shares.
 */
using System;
using System.Collections;
using com.beltelor.ObroVia.Components.MouseCursor;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.enums;
using Code.events;
using com.beltelor.ObroVia.Init;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Code.Init {
  /// <summary>
  /// Read-only bundle of scene objects and data, passed to init as one argument.
  /// </summary>
  public class MainControllerCommonArgs {
    public readonly StageReporting<InitStageName> stageReporting;
    public readonly DataForGameType gameData;
    public readonly SpriteRenderer background;
    public readonly Ferr2DT_PathTerrain menuTerrain;
    public readonly AudioSource backgroundAudio;
    public readonly ModelsInitPart modelsInitPart;
    public readonly Camera canvasCamera;
    public readonly ControllerMouseCursor.Init controllerMouseCursor;

    public MainControllerCommonArgs(
      StageReporting<InitStageName> stageReporting, DataForGameType gameData, SpriteRenderer background,
      Ferr2DT_PathTerrain menuTerrain, AudioSource backgroundAudio, ModelsInitPart modelsInitPart,
      Camera canvasCamera, ControllerMouseCursor.Init controllerMouseCursor
    ) {
      this.stageReporting = stageReporting;
      this.gameData = gameData;
      this.background = background;
      this.menuTerrain = menuTerrain;
      this.backgroundAudio = backgroundAudio;
      this.modelsInitPart = modelsInitPart;
      this.canvasCamera = canvasCamera;
      this.controllerMouseCursor = controllerMouseCursor;
    }
  }

  /// <summary>
  /// Non-generic base, so code can refer to a controller without naming the three part types.
  /// </summary>
  public class MainController {}

  /**
   * Can't do much here, because we do not have more data until scene is loaded and even then we need to make this class not tied to mono.
   **/
  public class MainController<AdsPart, ScreensPart, PurchasesPart> : MainController
  where AdsPart : AdsInitPart where ScreensPart : ScreensInitPart where PurchasesPart : PurchasesInitPart {
    /// <summary>
    /// Factories let subclasses choose the concrete parts: screens receive the selected world and
    /// the ads part, and purchases receive the screens part.
    /// </summary>
    public delegate ScreensPart CreateScreensPart(IRxRef<WorldModel> selectedWorld, AdsPart ads);
    public delegate PurchasesPart CreatePurchasesPart(ScreensPart screensPart);

    /// <summary>
    /// Parts are built strictly in the order ads, screens, purchases, because each later factory
    /// takes an earlier part as input.
    /// </summary>
    protected static IEnumerator init(
      MainControllerCommonArgs args,
      Fn<AdsPart> createAdsPart,
      CreateScreensPart createScreensPart,
      CreatePurchasesPart createPurchasesPart
    ) {
      // The initial selection is element 0 of wModels, so wModels must hold at least one world.
      var selectedWorld = RxRef.a(args.modelsInitPart.wModels[0]);

      // Ads.
      args.stageReporting.start(InitStageName.MainInitAds);
      // One frame passes between reporting a stage's start and doing its work.
      yield return null;
      var ads = createAdsPart();
      ads.init();
      args.stageReporting.finish(InitStageName.MainInitAds);

      // Screens.
      args.stageReporting.start(InitStageName.MainInitScreens);
      yield return null;
      var screensPart = createScreensPart(selectedWorld, ads);
      screensPart.init(args.canvasCamera, args.controllerMouseCursor);
      args.stageReporting.finish(InitStageName.MainInitScreens);

      // Purchases.
      args.stageReporting.start(InitStageName.MainInitPurchases);
      yield return null;
      createPurchasesPart(screensPart).init();
      args.stageReporting.finish(InitStageName.MainInitPurchases);

      // Rest of game.
      args.stageReporting.start(InitStageName.MainInitRest);
      yield return null;
      // Keep the current world's background instance and tint subscription, so the next world
      // change can tear them down.
      Option<GameObject> backgroundInst = F.none<GameObject>();
      var backgroundTint = F.none<ISubscription>();
      selectedWorld.subscribe(
        w => {
          // Cleanup runs first, so only the newly selected world's background remains.
          foreach (var go in backgroundInst) UnityEngine.Object.Destroy(go);
          backgroundInst = F.none<GameObject>();
          foreach (var sub in backgroundTint) sub.unsubscribe();

          // Cleared up front, so a world with an object background leaves the sprite renderer
          // empty.
          args.background.sprite = null;
          // The first branch handles a sprite background and the second a GameObject that is
          // instantiated.
          w.binding.backgroundEither.value.voidFold(
            sprite => {
              args.background.sprite = sprite;
              // Tinted with the world's menu colour outside the Play screen; the subscription ends
              // when the world changes or the sprite is no longer alive.
              backgroundTint = screensPart.sc.active.map(s => s.screenType == ScreensEnum.Play)
                .subscribeWhileAlive(sprite,
                  play => {
                    // For example, on the Play screen the sprite is untinted white, and on any
                    // other screen it takes the world's menu colour.
                    args.background.color =
                      play ? Color.white : w.binding.backgroundImageColorInMenu;
                  }
                ).some();
            },
            go => {
              // Parented next to the background renderer with worldPositionStays false, so the
              // instance keeps its own local transform.
              var bgInst = UnityEngine.Object.Instantiate(go);
              bgInst.transform.SetParent(args.background.transform.parent, false);
              backgroundInst = F.some(bgInst);

              // Not stored in backgroundTint; this subscription is tied to bgInst, which the next
              // world change destroys.
              screensPart.sc.active.map(s => s.screenType == ScreensEnum.Play)
                .subscribeWhileAlive(bgInst,
                  play => {
                    // Every BackgroundBinding under the instance fires onPlayScreen when Play is
                    // active and outOfPlayScreen otherwise.
                    foreach (var sb in bgInst.GetComponentsInChildren<BackgroundBinding>()) {
                      if (play) sb.onPlayScreen.invoke();
                      else sb.outOfPlayScreen.invoke();
                    }
                  }
                );
            }
          );
        }
      );
      selectedWorld.subscribe(w => {
        args.menuTerrain.TerrainMaterial = w.binding.terrain;
        args.backgroundAudio.outputAudioMixerGroup = w.binding.backgroundAudioGroup;
        // Falls back to the game's default clip when the world has no music of its own.
        args.backgroundAudio.clip = w.binding.backgroundMusic.value.getOrElse(args.gameData.backgroundAudio);
        // A new clip starts only if music is enabled; otherwise it waits for the setting to be
        // switched on.
        if (Settings.musicEnabled.value) args.backgroundAudio.Play();
        args.backgroundAudio.volume = args.gameData.backgroundAudioVolume;
      });
      // Toggling the setting starts or stops whichever clip the current world assigned.
      Settings.musicEnabled.subscribe(on => {
        if (on) args.backgroundAudio.Play();
        else args.backgroundAudio.Stop();
      });

      // Show starting screen.
      screensPart.sc.changeScreen(screensPart.screens.start);
      args.stageReporting.finish(InitStageName.MainInitRest);
    }
  }
}
