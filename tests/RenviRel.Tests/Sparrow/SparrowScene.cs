using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameAnalyticsSDK.Wrapper;
using OnePF;
using UnityEngine;

namespace RenviRel.Tests.SparrowSdk
{
    /// <summary>
    /// A fresh engine and SDK state per test, and the SDK's scene objects as a scene holds them.
    /// </summary>
    public abstract class SparrowScene
    {
        protected readonly string DataPath = Directory.CreateTempSubdirectory("sparrow").FullName;

        protected SparrowScene() => ResetEngineAndSdk();

        /// <summary>
        /// A fresh engine on DataPath and, as Unity begins each run in a new process, cleared statics of the SDK layer
        /// and its stand-ins.
        /// </summary>
        protected void ResetEngineAndSdk()
        {
            Host.Reset(DataPath);
            Type[] types = { typeof(Sparrow), typeof(SfLibBillerManager), typeof(SfLibAdPlacementManager), typeof(SfLibAdIntegration),
                typeof(SfpAPI), typeof(Unibiller), typeof(OpenIAB), typeof(OpenIABEventManager), typeof(SupersonicEvents),
                typeof(EtceteraAndroid), typeof(EtceteraAndroidManager), typeof(GA_Wrapper) };
            foreach (Type type in types)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object value = field.IsLiteral ? null : field.GetValue(null);
                    if (value is IDictionary dictionary)
                        dictionary.Clear();
                    else if (value is IList list)
                        list.Clear();
                    else if (!field.IsLiteral && !field.IsInitOnly)
                        field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
            }
        }

        /// <summary>
        /// "Sparrow" with the child "integrations" (SfBillerConfig: Unibill in the editor, Nokia for the Nokia store, none
        /// elsewhere) and under it "supersonic" (SfSupersonicConfig).
        /// </summary>
        protected static Sparrow BuildSparrow(Sparrow.AndroidStore store, params string[] placements)
        {
            Sparrow sparrow = new GameObject("Sparrow").AddComponent<Sparrow>();
            sparrow.androidStore = store;
            sparrow.adPlacements = placements;
            GameObject integrations = Child(sparrow.gameObject, "integrations");
            SfBillerConfig billers = integrations.AddComponent<SfBillerConfig>();
            billers._editorBiller = SfBillerConfig.enBillers.UNIBILL;
            billers._nokiaBiller = SfBillerConfig.enBillers.NOKIA;
            Child(integrations, "supersonic").AddComponent<SfSupersonicConfig>();
            return sparrow;
        }

        protected static SfPurchase AddPurchase(Sparrow sparrow, string id, bool consumable = false)
        {
            SfPurchase purchase = Child(sparrow.gameObject, id).AddComponent<SfPurchase>();
            purchase._id = id;
            purchase._consumable = consumable;
            return purchase;
        }

        protected static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.parent = parent.transform;
            return child;
        }

        /// <summary>An ad network that caches an ad whenever asked (unless HasAd is off) and records the requests and what it shows.</summary>
        protected class AdNetwork : SfLibAdIntegration
        {
            public readonly List<string> Shown = new List<string>();
            public int CacheRequests;
            public bool HasAd = true;

            public override string getName() => "test";
            public override bool checkSupport(SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount) => true;
            public override bool canShowAd(string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount) => true;
            public override void showAd(string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount) => Shown.Add(placement);

            public override void cacheAd(string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount)
            {
                CacheRequests++;
                if (HasAd)
                    fireCache(placement);
                else
                    fireCacheFailed(placement);
            }
        }

        /// <summary>The frames Sparrow takes to start: its Start, then its start-up one frame later.</summary>
        protected static void StartScene()
        {
            Host.RunFrame();
            Host.RunFrame();
        }
    }
}
