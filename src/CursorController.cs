/*
 * Frees and shows the mouse cursor in response to the cursor button while a battle is running.
 * Start subscribes it to the Input static instance and OnDestroy unsubscribes; button messages
 * arrive in Reaction, which hands them to EnableCursor. It also keeps its own subscriber list and
 * forwards Event calls to it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor
{
    public class CursorController : StaticBehaviour, ICursorController
    {
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }

                return subscribers;
            }
        }

        List<ISubscriber> subscribers;
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                return;
            }
            if (Subscribers.Contains(subscriber))
            {
                return;
            }

            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }
        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        public override void Reaction(Message message, object[] parameters)
        {
            switch (message)
            {
                case Message.ButtonPressed:
                    // Button presses outside battle are ignored; this reads the SceneManager
                    // instance, which must be registered whenever a button message arrives.
                    if(ExtensionsBase.Instance<ISceneManager>(StaticType.SceneManager).InBattle)
                    {
                   
                    if (parameters.Get<ButtonKey>(0) == ButtonKey.Cursor)
                    {
                        switch (parameters.Get<ButtonMode>(0))
                        {
                            // Down shows the cursor and Up hides it again, so it stays free only
                            // while the button is held.
                            case ButtonMode.Down:
                                EnableCursor(true);
                                break;
                            case ButtonMode.Up:
                                EnableCursor(false);
                                break;
                        }
                    }
                    }
                    break;
            }
        }

        public override StaticType StaticType => CyreLor.StaticType.CursorController;

        void Awake()
        {
            // Kept across scene loads, so the Input subscription made in Start lasts until this
            // object is destroyed.
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        private void OnDestroy()
        {
            DeleteInstance();
            ExtensionsBase.RemoveSubscriber(StaticType.Input, this);
        }

        void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.Input,this);
        }

        public void EnableCursor(bool enable)
        {
            // Mobile builds never change cursor state.
            if(Application.isMobilePlatform)
            {
                return;
            }

            Debug.LogWarningFormat("EnableCursor: {0}", enable);

            // Enabling leaves the cursor free in the editor and confines it to the window in
            // builds; disabling locks it to the centre and hides it.
            Cursor.lockState = enable ? Application.isEditor ? CursorLockMode.None : CursorLockMode.Confined : CursorLockMode.Locked;
            Cursor.visible = enable;
        }
    }
}
