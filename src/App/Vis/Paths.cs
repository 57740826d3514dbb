/*
 * Holds asset paths relative to a Resources folder, plus helpers that list prefab files on disk
 * and load them back. Each listing helper joins Application.dataPath, "/Resources/" and one of the
 * directory constants, so it returns absolute file-system paths. LoadPrefabList turns those into
 * Resources.Load keys. UnitUiSpriteDir is written from the "Assets/" folder instead of Resources,
 * so it does not fit Resources.Load the way the other constants do.
 */
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;

namespace App.Vis
{
  public static class Paths
  {
    public const string CardPrefab = "Prefabs/Ui/Components/Menu/MainFrame/Components/Card";
    public const string MainFramePrefab = "Prefabs/Ui/Components/Menu/MainFrame/MainFrame";
    public const string ScenesCanvas = "Prefabs/Lib/Ui/Components/SceneCanvas";
    public const string CardPortraitSpriteDir = "Sprites/CardPortraits/";
    public const string ProfileSpriteDir = "Sprites/Profiles/";
    public const string ItemSpriteDir = "Sprites/Items/";
    public const string IconSpriteDir = "Sprites/Icons/";
    public const string FactionBgSpriteDir = "Sprites/FactionBg/";
    public const string EpisodeIntroDir = "Sprites/EpisodeIntro/";
    public const string ArenaSpriteDir = "Sprites/Arenas/";
    public const string MainFrameContentsDir = "Prefabs/Ui/Components/Menu/MainFrame/";
    public const string UiSceneDir = "Prefabs/Ui/UiScene/";
    public const string UnitVisualDir = "Prefabs/Battle/Units/Visuals/";
    public const string CharacterVisualDir = "Prefabs/Battle/Characters/Visuals/";
    public const string ConsumableVisualDir = "Prefabs/Battle/Consumables/Visuals/";
    public const string EnvVisualDir = "Sprites/Battle/Bg/";
    public const string UnitPrototypeDir = "Prefabs/Battle/Units/Prototypes/";
    public const string CharacterPrototypeDir = "Prefabs/Battle/Characters/Prototypes/";
    public const string ConsumableUiPrototypeDir = "Prefabs/Battle/Consumables/UiPrototypes/";
    public const string SkillUiPrototypeDir = "Prefabs/Battle/Skills/UiPrototypes/";
    public const string ConsSkillPrototypeDir = "Prefabs/Battle/ConSkills/Prototypes/";
    public const string WindowDir = "Prefabs/Ui/Windows/";
    public const string EnvDir = "Prefabs/Battle/Env/";
    public const string EffectDir = "Prefabs/Battle/Effects/";
    public const string StatusEffectDir = "Prefabs/Battle/Effects/StatusFX/";
    public const string SfxEffectListPath = "Prefabs/Battle/Effects/SfxVisualList";
    public const string UnitSpriteDir = "Sprites/Battle/Units/";
    public const string UnitUiSpriteDir = "Assets/Sprites/Units/";
    public const string TextsDir = "Texts/";
    public const string EnvLibraryDir = "Prefabs/Battle/Env/EnvLibrary/";
    public const string DropItemPath = "Prefabs/Battle/DropItem";
    public const string DropItemIconsPath = "Sprites/Items/";
    public const string PerkIconsPath = "Sprites/Perks/";
    public const string SkillIconsPath = "Sprites/Skills/";
    public const string SndDir = "Prefabs/Snd/";
    public const string SfxBattleDir = "Audio/Sfx/Battle/";

    public static string GetProjectPath()
    {
      // Application.dataPath ends in the Assets folder, so removing "Assets" leaves the project
      // root with its trailing slash; for example, "/home/p/Proj/Assets" gives "/home/p/Proj/".
      return Application.dataPath.Replace("Assets", String.Empty);
    }

    public static string GetRelativeProjectPath(string fullPath)
    {
      // For example, "/home/p/Proj/Assets/Resources/x.prefab" gives "Assets/Resources/x.prefab".
      return fullPath.Replace(GetProjectPath(), String.Empty);
    }

    public static string[] UnitVisualPaths(SearchOption option = SearchOption.AllDirectories)
    {
      // Directory.GetFiles throws if the folder does not exist. By default it also searches
      // subfolders, and it returns full paths.
      return Directory.GetFiles(Application.dataPath + "/Resources/" + UnitVisualDir, "*.prefab", option);
    }

    public static string[] CharacterVisualPaths(SearchOption option = SearchOption.AllDirectories)
    {
      return Directory.GetFiles(Application.dataPath + "/Resources/" + CharacterVisualDir, "*.prefab", option);
    }

    public static string[] UnitPrototypesPaths(SearchOption option = SearchOption.AllDirectories)
    {
      return Directory.GetFiles(Application.dataPath + "/Resources/" + UnitPrototypeDir, "*.prefab", option);
    }

    public static string[] CharacterPrototypePaths(SearchOption option = SearchOption.AllDirectories)
    {
      return Directory.GetFiles(Application.dataPath + "/Resources/" + CharacterPrototypeDir, "*.prefab", option);
    }

    public static string[] EnvPaths(SearchOption option = SearchOption.AllDirectories)
    {
      // Only files whose names start with "Env" match. Because subfolders are searched as well,
      // Env-named prefabs inside EnvLibraryDir are also returned.
      return Directory.GetFiles(Application.dataPath + "/Resources/" + EnvDir, "Env*.prefab", option);
    }

    public static string[] PrefabPaths(SearchOption option = SearchOption.AllDirectories)
    {
      // Lists every prefab under Resources/Prefabs, whatever its subfolder.
      return Directory.GetFiles(Application.dataPath + "/Resources/Prefabs/", "*.prefab", option);
    }

    public static string[] EnvLibraryPaths(SearchOption option = SearchOption.AllDirectories)
    {
      return Directory.GetFiles(Application.dataPath + "/Resources/" + EnvLibraryDir, "*.prefab", option);
    }

    public static string[] EffectsPaths(SearchOption option = SearchOption.AllDirectories)
    {
      return Directory.GetFiles(Application.dataPath + "/Resources/" + EffectDir, "*.prefab", option);
    }

    public static string[] StatusEffectsPaths(SearchOption option = SearchOption.AllDirectories)
    {
      return Directory.GetFiles(Application.dataPath + "/Resources/" + StatusEffectDir, "*.prefab", option);
    }

    public static string[] WindowPaths(SearchOption option = SearchOption.AllDirectories)
    {
      return Directory.GetFiles(Application.dataPath + "/Resources/" + WindowDir, "*.prefab", option);
    }

    public static string[] MainFrameContentsPaths(SearchOption option = SearchOption.AllDirectories)
    {
      return Directory.GetFiles(Application.dataPath + "/Resources/" + MainFrameContentsDir, "*.prefab", option);
    }

    public static string[] UiScenePaths(SearchOption option = SearchOption.AllDirectories)
    {
      return Directory.GetFiles(Application.dataPath + "/Resources/" + UiSceneDir, "*.prefab", option);
    }

    public static List<GameObject> LoadPrefabList(string[] files, Action<GameObject> onPrefabLoaded=null)
    {
      // Adds one entry per input file, in order, and keeps it even when Resources.Load returns
      // null, so indices match the files array.
      var prefabs = new List<GameObject>(files.Length);

      foreach(var i in files)
      {                                                                 //Assets/Resources/Prefabs/Battle/Consumables/UiPrototypes/anticipation-token-1.prefab
        // Every path must contain "Prefabs" and ".prefab", and it is cut at the first "Prefabs".
        // For example, "...\Resources\Prefabs\Battle\DropItem.prefab" becomes
        // "Prefabs\Battle\DropItem", then "Prefabs/Battle/DropItem", because Resources.Load takes
        // forward slashes.
        var path = i.Substring(i.IndexOf("Prefabs"));           
        path = path.Remove(path.IndexOf(".prefab"));
        path = path.Replace("\\", "/");
        prefabs.Add(Resources.Load<GameObject>(path));

        if(onPrefabLoaded!=null)
        {
          // The callback gets the entry just added, which may be null.
          onPrefabLoaded(prefabs[prefabs.Count-1]);
        }
      }

      return prefabs;
    }
  }
}
