/*
 * Development overlay that fills TextMeshPro labels with hardware, version, memory and frame-rate
 * figures, and works out the platform category. CPU, GPU and version text are written once in
 * Start, memory text every frame and the frame rate every twentieth frame in Update. Function keys
 * toggle entries in the infos list through Reaction and SwitchInfo. Awake registers it as the
 * DevelopmentInfo static instance and sets the target frame rate; OnDestroy clears that slot and
 * unsubscribes from the UI sender.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Profiling;

namespace CyreLor
{
    public class DevelopmentInfo : MonoBehaviour, IDevelopmentInfo
    {
        [SerializeField]
        private string version = "0.01.00221";
        [SerializeField]
        private string netVersion = "0.01.00221";
        [SerializeField]
        private PlatformType platformType;

        /// <summary>
        /// Each function-key press adds a type if it is absent or removes it if present.
        /// </summary>
        [SerializeField]
        private List<DevelopmentInfoType> infos = new List<DevelopmentInfoType>()
        {
            DevelopmentInfoType.FPS,
            DevelopmentInfoType.Version,
            DevelopmentInfoType.Ping,
            DevelopmentInfoType.CPUInfo,
            DevelopmentInfoType.GPUInfo,
        };

        [SerializeField]
        private TextMeshProUGUI textVersion;

        [SerializeField]
        private TextMeshProUGUI textPing;

        [SerializeField]
        private TextMeshProUGUI textFPS;
        [SerializeField]
        private TextMeshProUGUI textCPU;
        [SerializeField]
        private TextMeshProUGUI textGPU;
        [SerializeField]
        private TextMeshProUGUI textRAM;

        /// <summary>
        /// Length in seconds of the window over which frames are counted for the FPS figure.
        /// </summary>
        private const float updateTime = 1;
        private float frames = 0;
        private float time = 0;
        /// <summary>
        /// Counts every frame since start and is only used to refresh the FPS text every twentieth
        /// frame.
        /// </summary>
        private int framesAll = 0;

        [SerializeField]
        private int targetFrameRate = 60;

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
            // Null subscribers are logged with this object's description and not added.
            if(subscriber == null)
            {
                Debug.LogErrorFormat("Subscriber is null! {0}",Description);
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

        public string Description
        {
            get => "[DevelopmentInfo] " + name;
            set => name = value;
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.ButtonPressed:
                    // Keys act on release only; F8 to F11 toggle Version, FPS, Ping and CPUInfo in
                    // turn.
                    if (parameters.Get<ButtonMode>(0) == ButtonMode.Up)
                    {
                        switch (parameters.Get<ButtonKey>(0))
                        {
                            case ButtonKey.F8:
                                SwitchInfo(DevelopmentInfoType.Version);
                                break;

                            case ButtonKey.F9:
                                SwitchInfo(DevelopmentInfoType.FPS);
                                break;

                            case ButtonKey.F10:
                                SwitchInfo(DevelopmentInfoType.Ping);
                                break;

                            case ButtonKey.F11:
                                SwitchInfo(DevelopmentInfoType.CPUInfo);
                                break;
                        }
                    }
                    break;
            }
        }

        public bool IsEmpty => false;

        public StaticType StaticType => CyreLor.StaticType.DevelopmentInfo;

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        void Awake()
        {
            SaveInstance();
            Application.targetFrameRate = targetFrameRate;
        }

        private void OnDestroy()
        {
            DeleteInstance();
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

        public PlatformType PlatformType
        {
            get
            {
                // Detection runs only while the field is Undefined and caches the result, so a
                // value set in the inspector skips it.
                if (platformType == PlatformType.Undefined)
                {
                    // Windows Store builds are checked before isMobilePlatform: ARM counts as
                    // mobile, x64 and x86 as standalone; WebGL is tested after the mobile check
                    // and anything unmatched falls back to standalone.
                    if (Application.platform == RuntimePlatform.WSAPlayerARM)
                    {
                        platformType = PlatformType.Mobile;
                        return platformType;
                    }
                    else if (Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WSAPlayerX86)
                    {
                        platformType = PlatformType.Standalone;
                        return platformType;
                    }
                    else if (Application.isMobilePlatform)
                    {
                        platformType = PlatformType.Mobile;
                        return platformType;
                    }
                    else if (Application.platform == RuntimePlatform.WebGLPlayer)
                    {
                        platformType = PlatformType.WebGL;
                        return platformType;
                    }
                    else
                    {
                        platformType = PlatformType.Standalone;
                    }
                }

                return platformType;
            }
        }

        public string Version => version;

        public string NetVersion => netVersion;

        public string Platform => Application.platform.ToString();

        void Start()
        {
            if (textCPU != null)
            {
                // processorFrequency is in MHz and graphicsMemorySize in megabytes, matching the
                // suffixes appended.
                textCPU.text = SystemInfo.processorType + " x" + SystemInfo.processorCount + " " + SystemInfo.processorFrequency + "MHz";
            }

            if (textGPU != null)
            {
                textGPU.text = SystemInfo.graphicsDeviceName + " " + SystemInfo.graphicsMemorySize + " Mb";
            }

            if (textVersion != null)
            {
                textVersion.text = version;
            }

            Application.targetFrameRate = 60;
        }

        void SwitchInfo(DevelopmentInfoType info)
        {
            if (infos.Contains(info))
            {
                infos.Remove(info);
            }
            else
            {
                infos.Add(info);
            }
        }

        private void Update()
        {
            // Once a full second has accumulated, both counters restart at the start of the next
            // frame; a reading taken right after that covers one frame, so it equals 1 /
            // deltaTime.
            if (time >= updateTime)
            {
                time = 0;
                frames = 0;
            }

            time += Time.deltaTime;

            frames++;
            framesAll++;

            if (Profiler.supported && textRAM != null)
            {
                // Mono heap in use and total allocated are bytes divided twice by 1024 with
                // integer division, so 52,428,800 bytes shows as 50; the third value is system
                // memory, which SystemInfo reports in megabytes.
                textRAM.text = $"{Profiler.GetMonoUsedSizeLong() / 1024 / 1024}/{Profiler.GetTotalAllocatedMemoryLong() / 1024 / 1024}/{SystemInfo.systemMemorySize}";
            }

            if (framesAll % 20 == 0 && textFPS != null)
            {
                // Average over the current window, e.g. 30 frames in 0.5 seconds gives 60.00.
                textFPS.text = (frames / time).ToString("f2");
            }
        }
    }
}
