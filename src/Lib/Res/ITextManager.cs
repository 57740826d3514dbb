/*
 * Defines an updatable localisation contract. It parses or loads text data, looks up text by id
 * with extra tokens, maps text back to its id, lists languages and caches locale data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lib.Res
{
    public interface ITextManager : IUpdatable
    {
        string GetText(string textId, params string[] tokens);
        bool Parse(string text);
        List<SystemLanguage> GetAvailableLocalizations();
        List<string> LocalizationFiles { get; }
        string GetTextId(string text);
        bool Load(string filename);
        void SaveLocalizationToCache(string locale, string data);
    }
}
