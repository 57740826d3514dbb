/*
 * Picks and stores the UI language, then pushes language changes into the live UI and pulls newer
 * text files from the server. InitLocalization decides the locale from two saved keys and the
 * system language, and returns it to the caller. SetResolvers must run before RefreshTexts,
 * because RefreshTexts uses both resolvers without checking them. ReloadTextsFilesFromServer is a
 * coroutine that sends the hash of the local text to the server. When the server answers with a
 * non-empty body, it saves that text to the cache, waits for the text manager to update, and then
 * calls RefreshTexts.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System;
using App.Ui;
using Lib.Res;
using Lib.Ui.Evt;
using Lib.Ui.Rsl;
using Lib.Utils;

namespace App
{
    public class Localizator
    {
        /// <summary>
        /// Resolver for TextExt components, taken from the UI factory by SetResolvers and left null
        /// until then.
        /// </summary>
        IResolver txtResolver;
        IResolver tooltipResolver;

        public Localizator()
        {
        }

        public void SetResolvers()
        {
            // The factory is cast to UiFactory and indexed by component type, so a different
            // factory type throws InvalidCastException and a missing registration throws
            // KeyNotFoundException.
            txtResolver = ((Lib.Ui.UiFactory)Root.Instance.UiManager.Context.Factory).Resolvers[typeof(Lib.Ui.TextExt)];
            tooltipResolver = ((Lib.Ui.UiFactory)Root.Instance.UiManager.Context.Factory).Resolvers[typeof(Lib.Ui.TooltipController)];
        } // SetResolvers

        public string InitLocalization(ITextManager textMan, Lib.IDataSaver dataSaver)
        {
            // Init language
            string locale = Application.systemLanguage.ToString();
            // The system language counts as supported when any available localization's string
            // form equals its enum name, for example "French".
            bool isSystemLocaleSupported = textMan.RefreshAvailableLocalizations().FindIndex(x => x.ToString().Equals(locale)) != -1;

            // The saved choice is used only when both keys exist. If just one key is present, the
            // else branch rewrites both.
            if (dataSaver.HasKey(RCUiConfig.DataKey.Locale) && dataSaver.HasKey(RCUiConfig.DataKey.IsLocaleSupported))
            {
                // When support for the system language has changed since the last run, the stored
                // choice is dropped and the system language is taken again, or English if it is
                // unsupported.
                if (dataSaver.GetBool(RCUiConfig.DataKey.IsLocaleSupported) != isSystemLocaleSupported)
                {
                    dataSaver.Save(RCUiConfig.DataKey.IsLocaleSupported, isSystemLocaleSupported);
                    if (!isSystemLocaleSupported)
                    {
                        locale = SystemLanguage.English.ToString();
                    }
                    dataSaver.Save(RCUiConfig.DataKey.Locale, locale);
                }
                else
                {
                    // Support has not changed, so the stored locale wins over the system language,
                    // even when the two differ.
                    locale = dataSaver.GetString(RCUiConfig.DataKey.Locale);
                }
            }
            else
            {
                // First run, or incomplete saved data: record whether the system language is
                // supported and store the resulting locale.
                dataSaver.Save(RCUiConfig.DataKey.IsLocaleSupported, isSystemLocaleSupported);

                if (!isSystemLocaleSupported)
                {
                    locale = SystemLanguage.English.ToString();
                }
                dataSaver.Save(RCUiConfig.DataKey.Locale, locale);
            }

            // Example: on a first run with an unsupported system language such as German,
            // IsLocaleSupported is saved as false, Locale is saved as "English", and "English" is
            // returned.
            return locale;
        } // InitLocalization

        public void RefreshTexts(string langId)
        {
            // The font and the time-formatting state switch to the new language before any text is
            // resolved again.
            Root.Instance.UiManager.Fonts.SetFont(langId);
            App.Ui.TimeUtils.LanguageChanged();

            //refresh all current UI
            Lib.Ui.TextExt[] txts = Resources.FindObjectsOfTypeAll<Lib.Ui.TextExt>();
            // Resources.FindObjectsOfTypeAll also returns inactive and non-scene instances. Each
            // text is resolved again against the UI context first and only then told the new
            // language.
            for (int i = 0; i < txts.Length; i++)
            {
                txtResolver.Resolve(txts[i], Root.Instance.UiManager.Context);
                ((Lib.Ui.TextExt)txts[i]).LanguageChanged(langId);
            }
            // Tooltips are gathered only under the scene canvas, and the true argument includes
            // inactive ones.
            Lib.Ui.TooltipController[] tooltips = Root.Instance.UiManager.Env.SceneCanvas.GetComponentsInChildren<Lib.Ui.TooltipController>(true);
            for (int i = 0; i < tooltips.Length; i++)
            {
                tooltipResolver.Resolve(tooltips[i], Root.Instance.UiManager.Context);
            }

            // Controllers are collected before the global LanguageChanged event is sent. Each of
            // them is then notified directly after that event.
            Lib.Ui.Controller[] ctrls = Root.Instance.UiManager.Env.SceneCanvas.GetComponentsInChildren<Lib.Ui.Controller>(true);

            new Lib.Ui.Evt.Event(Lib.Ui.Evt.Types.LanguageChanged, langId).Send();
            for (int i = 0; i < ctrls.Length; i++)
            {
                ctrls[i].LanguageChanged(langId);
            }
        } // RefreshTexts

        public IEnumerator ReloadTextsFilesFromServer(System.Action<bool> onFinish)
        {
            // Falls back to the raw system language name, without the English fallback that
            // InitLocalization applies.
            string lang = Root.Instance.DataSaver.HasKey(RCUiConfig.DataKey.Locale) ? Root.Instance.DataSaver.GetString(RCUiConfig.DataKey.Locale) : Application.systemLanguage.ToString();

            string textFile = Root.Instance.Text.GetTextFile(lang);
            bool reloaded = false;

            // With no local text file, no request is made and onFinish receives false.
            if (!string.IsNullOrEmpty(textFile))
            {
                // The MD5 of the current local text is sent as the hash query parameter.
                string md5Hash = Lib.Utils.MD5.Md5Sum(textFile);

                WWW www = new WWW(Net.ServerConnection.ServerURL + "/localization?lang=" + lang + "&hash=" + md5Hash);
                yield return www;

                if (!string.IsNullOrEmpty(www.text)) // there are some changes from the last version
                {
                    // The new text is cached, and UpdateMe is awaited before RefreshTexts, so the
                    // refresh resolves against the updated text.
                    Root.Instance.Text.SaveLocalizationToCache(lang, www.text);
                    yield return Root.Instance.Text.UpdateMe();

                    RefreshTexts(lang);
                    reloaded = true;
                }
            }

            // The callback runs on every path that reaches the end, and reports true only when a
            // non-empty response was applied.
            if (onFinish != null)
            {
                onFinish(reloaded);
            }
        }

    } // Localizator

} // End App
