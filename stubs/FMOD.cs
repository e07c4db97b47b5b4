// Stand-in for FMOD Studio and its Unity integration (FMOD.Studio, FMODUnity): nothing is heard;
// it looks events up by path, keeps the instances not yet released, whether they play and their parameters' values,
// and writes a line for each one-shot.
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMOD.Studio
{
    public enum STOP_MODE { IMMEDIATE }

    public class EventInstance
    {
        public readonly string path;
        public bool playing;
        public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        internal EventInstance(string path) { this.path = path; }
        public void start() => playing = true;
        public void stop(STOP_MODE mode) => playing = false;
        public void release() => FMODUnity.RuntimeManager.instances.Remove(this);
        public void getParameter(string name, out ParameterInstance instance) => instance = new ParameterInstance(this, name);
    }

    public struct ParameterInstance
    {
        readonly EventInstance owner;
        readonly string name;

        internal ParameterInstance(EventInstance owner, string name) { this.owner = owner; this.name = name; }
        public void setValue(float value) => owner.parameters[name] = value;
    }
}

namespace FMODUnity
{
    public class EventRefAttribute : Attribute { }

    public static class RuntimeManager
    {
        public static readonly List<EventInstance> instances = new List<EventInstance>();
        public static readonly List<string> oneShots = new List<string>();

        // As FMOD, an event is found only by a path of the form event:/folder/name.
        static string Lookup(string path) => path.StartsWith("event:/") ? path : throw new Exception("FMOD event not found: " + path);

        public static EventInstance CreateInstance(string path)
        {
            var instance = new EventInstance(Lookup(path));
            instances.Add(instance);
            return instance;
        }

        public static void PlayOneShot(string path, Vector3 position)
        {
            oneShots.Add(Lookup(path));
            Console.WriteLine("sound: " + path);
        }
    }
}
