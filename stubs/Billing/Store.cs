// Stand-in for the app store's billing service that the game's ShopManager buys packs through: no
// store is reached and no money moves. Every purchase is answered on the next frame as not paid
// (failed). Only a test's own call (PayNextPurchase, visible to the Tests assembly alone) makes the
// next purchase answer paid; nothing in the program can.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Tests")]

namespace Billing
{
    public static class Store
    {
        static readonly Queue<Action> answers = new Queue<Action>();
        static int paidAnswers;

        static Store()
        {
            // One answer a frame, as a store would answer after its own purchase screen.
            EngineLoop.FrameUpdate += () => { if (answers.Count > 0) answers.Dequeue()(); };
            EngineLoop.BusyHooks += () => answers.Count > 0;
            EngineLoop.ResetHooks += () => { answers.Clear(); paidAnswers = 0; };
        }

        /// <summary>Asks the store to sell productId; onDone hears on a later frame whether it was paid.</summary>
        public static void Buy(string productId, Action<bool> onDone)
        {
            bool paid = paidAnswers > 0;
            if (paid) paidAnswers--;
            Debug.Log("[Billing] purchase " + productId + (paid ? ": paid" : ": not paid"));
            answers.Enqueue(() => onDone(paid));
        }

        /// <summary>For a test only (after it boots the game): the next purchase is answered paid.</summary>
        internal static void PayNextPurchase() => paidAnswers++;
    }
}
