// The part of the start that the Unity player and the scene play: the engine component with its settings, and the frames.
using System;
using System.IO;
using PureMVC.Patterns;
using UnityEngine;
using ZALMERIOEngine;

ZALMERIOBaseEngine engine = new GameObject("ZALMERIOBaseEngine").AddComponent<ZALMERIOBaseEngine>();
engine.resUrl = Directory.Exists(args[0]) ? new Uri(Path.GetFullPath(args[0])).AbsoluteUri : args[0];
engine.resVersion = args[1];

float loadingValue = 0;
Facade.Instance.RegisterObserver(JZEventCommand.LOADING_UPDATE_LOAD_STATIC, delegate(object body)
{
    loadingValue = ((LoadingData)body).loadingValue;
    Console.WriteLine("loading " + loadingValue);
});
for (int frame = 0; frame < 600 && loadingValue < 0.5f; frame++)
{
    MonoBehaviour.PlayFrame(0.1f);
}

for (int i = 2; i < args.Length; i++)
{
    Console.WriteLine(args[i] + ": " + DataManager.instance.GetData<TextAsset>(args[i]).text);
}
