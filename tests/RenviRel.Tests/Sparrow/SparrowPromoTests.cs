/*
 * Tests the promo popup driven by mouse clicks. The constructor builds an object with a camera and
 * yes/no buttons placed left and right in front of it, and the promo stays hidden until On(true).
 * Pressing and releasing on yes starts the configured purchase and logs an analytics event; doing
 * so on no logs a decline, and both hide the popup. Releasing on a different button from the one
 * pressed does nothing.
 */
using System.Collections.Generic;
using GameAnalyticsSDK.Wrapper;
using UnityEngine;
using Xunit;

namespace RenviRel.Tests.SparrowSdk
{
    public class SparrowPromoTests : SparrowScene
    {
        readonly List<string> failed = new List<string>();
        readonly Camera view;
        readonly SfLunaPromo promo;

        public SparrowPromoTests()
        {
            Sparrow sparrow = BuildSparrow(Sparrow.AndroidStore.None);
            AddPurchase(sparrow, "promo.pack");
            // Failures are the visible trace of a started purchase: nothing is queued on the fake
            // biller, so a purchase that starts reports failed here.
            sparrow.onPurchaseFailed += failed.Add;
            GameObject promoObject = new GameObject("promo");
            view = promoObject.AddComponent<Camera>();
            promo = promoObject.AddComponent<SfLunaPromo>();
            promo._purchaseID = "promo.pack";
            promo._yes = Button("yes", -2f);
            promo._no = Button("no", 2f);
            StartScene();
        }

        /// <summary>
        /// Shown needs the camera, the yes renderer and the no collider all enabled; a false result
        /// only proves that at least one of them is off.
        /// </summary>
        bool Shown => view.enabled && promo._yes.GetComponent<Renderer>().enabled && promo._no.GetComponent<Collider>().enabled;

        GameObject Button(string name, float x)
        {
            GameObject button = Child(promo.gameObject, name);
            // z = 10 puts the buttons in front of the camera at the origin, which faces +z by
            // default; x at -2 and 2 keeps their screen points apart.
            button.transform.position = new Vector3(x, 0f, 10f);
            button.AddComponent<BoxCollider>();
            button.AddComponent<MeshRenderer>();
            return button;
        }

        void PressAndRelease(GameObject pressed, GameObject released)
        {
            // Press and release run in separate frames so the promo sees the down and up events in
            // different updates.
            Host.SetMousePosition(view.WorldToScreenPoint(pressed.transform.position));
            Host.MouseDown();
            Host.RunFrame();
            Host.SetMousePosition(view.WorldToScreenPoint(released.transform.position));
            Host.MouseUp();
            Host.RunFrame();
        }

        [Fact]
        public void ThePromoIsHiddenUntilTurnedOn()
        {
            Assert.False(Shown);

            promo.On(true);

            Assert.True(Shown);
        }

        [Fact]
        public void YesStartsThePromoPurchaseAndHidesIt()
        {
            promo.On(true);

            PressAndRelease(promo._yes, promo._yes);

            Assert.Equal(new[] { "promo.pack" }, failed);
            Assert.Contains("Design:promo-purchase", GA_Wrapper.Events);
            Assert.False(Shown);
        }

        [Fact]
        public void NoDeclinesThePromoAndHidesIt()
        {
            promo.On(true);

            PressAndRelease(promo._no, promo._no);

            Assert.Equal(new[] { "Design:promo-declined" }, GA_Wrapper.Events);
            Assert.False(Shown);
        }

        [Fact]
        public void AReleaseOffThePressedButtonDoesNothing()
        {
            promo.On(true);

            // The press lands on yes and the release on no, so neither button counts as clicked.
            PressAndRelease(promo._yes, promo._no);

            Assert.Empty(failed);
            Assert.Empty(GA_Wrapper.Events);
            Assert.True(Shown);
        }
    }
}
