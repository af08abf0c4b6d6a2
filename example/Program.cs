// Console host: plays the part of the Unity scene that holds the scripts of src/. It builds and wires
// their objects, runs frames on the stand-in engine and takes typed lines as button presses.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
	public dealer dealer;
	public anim anim;
	public network network;
	public mouse mouse;
	readonly Dictionary<string, GameObject> objects = new();

	static void Main()
	{
		var host = Build();
		bool quit = false;
		Application.quitting += () => quit = true;
		Engine.Frame();
		host.Show();
		for (string line; !quit && (line = Console.ReadLine()) != null; host.Show())
		{
			try
			{
				host.Do(line);
			}
			catch (Exception e)
			{
				e = e.InnerException ?? e;
				Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
			}
		}
	}

	// Builds the scene's objects and wires the fields that the scripts read, as the Inspector would, then
	// wakes the scripts.
	public static Host Build()
	{
		Engine.Reset();
		var host = new Host();
		host.dealer = host.Script<dealer>();
		host.anim = host.Script<anim>();
		host.network = host.Script<network>();
		host.mouse = host.Script<mouse>();
		var d = host.dealer;
		d.mainCam.transform.position = new(0, 0, -10);
		d.mainCam.backgroundColor = new(0.2f, 0.3f, 0.3f);
		d.yellow = new(1, 0.9f, 0.3f);
		d.white = new(1, 1, 1);
		d.blue = new(0.4f, 0.7f, 1);
		d.pink = new(1, 0.6f, 0.8f);
		d.left.position = new(-2, 0, 0);
		d.right.position = new(2, 0, 0);
		d.cardCountSlider.value = 10;
		d.AIcardCountSlider.value = 10;
		d.AISlider.value = 70;
		d.FPS = 30;
		host.network.ipadr = "127.0.0.1";
		string[] fruits = { "apple", "watermelon", "banana" }, animals = { "cat", "dog", "pig", "duck" };
		for (int i = 0; i < 23; i++)
		{
			var prefab = new GameObject(i < 19 ? fruits[i % 3] + " " + (i % 5 + 1) : animals[i - 19]);
			prefab.SetActive(false);
			prefab.AddComponent<SpriteRenderer>();
			var shows = prefab.AddComponent<card>();
			if (i < 19)
				typeof(card).GetField(fruits[i % 3] + "Count").SetValue(shows, i % 5 + 1);
			d.Cards.Add(prefab);
		}
		foreach (var panel in host.Panels)
		{
			(panel.GetComponent<Animator>() ?? panel.AddComponent<Animator>()).SetBool("isOpen", true);
			panel.SetActive(panel == d.welcomePanel);
		}
		foreach (var mark in host.Marks)
			mark.SetActive(false);
		foreach (var script in new MonoBehaviour[] { d, host.anim, host.network, host.mouse })
			script.gameObject.SetActive(true);
		return host;
	}

	GameObject Get(string name)
	{
		if (!objects.TryGetValue(name, out var gameObject))
			objects[name] = gameObject = new GameObject(name);
		return gameObject;
	}

	// A script on an object of its own, asleep until Build wakes it; each field that holds an object or a
	// component gets one named after the field (an Animator's "…Controller" sits on its panel).
	T Script<T>() where T : MonoBehaviour
	{
		var owner = Get(typeof(T).Name);
		owner.SetActive(false);
		var script = owner.AddComponent<T>();
		foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			var gameObject = Get(field.Name.Replace("Controller", ""));
			if (field.FieldType == typeof(GameObject))
				field.SetValue(script, gameObject);
			else if (field.FieldType.IsSubclassOf(typeof(Component)))
				field.SetValue(script, gameObject.GetComponent(field.FieldType) ?? gameObject.AddComponent(field.FieldType));
		}
		return script;
	}

	public IEnumerable<GameObject> Panels => Fields<GameObject>(anim);
	public IEnumerable<GameObject> Marks => Fields<GameObject>(dealer).Where(o => !Panels.Contains(o));

	IEnumerable<T> Fields<T>(object owner) => owner.GetType().GetFields().Where(f => f.FieldType == typeof(T)).Select(f => (T)f.GetValue(owner));

	// A shown panel is active, and its animator has not been told to close it.
	public bool Shown(GameObject panel) => panel.activeSelf && panel.GetComponent<Animator>().GetBool("isOpen");

	// The card that draws on top at an anchor, if any.
	public string Top(Transform anchor) =>
		Engine.Objects.Where(o => o.activeSelf && o.GetComponent<card>() != null && o.transform.position == anchor.position)
			.OrderBy(o => o.GetComponent<SpriteRenderer>().sortingOrder).LastOrDefault()?.name ?? "-";

	// One line as a player's press: a public method of dealer, anim or network, a slider or the input
	// field, the pointer, or a wait in real time. A press lands in the next frame.
	public void Do(string line)
	{
		var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		var scripts = new Dictionary<string, MonoBehaviour> { ["dealer"] = dealer, ["anim"] = anim, ["network"] = network };
		if (words.Length == 0)
			return;
		if (words[0] == "wait")
		{
			var clock = Stopwatch.StartNew();
			for (double start = Engine.time, seconds = double.Parse(words[1], CultureInfo.InvariantCulture); Engine.time - start < seconds - 1e-6;)
			{
				Engine.Frame();
				Thread.Sleep(TimeSpan.FromSeconds(Math.Max(0, Engine.time - start - clock.Elapsed.TotalSeconds)));
			}
			return;
		}
		if (words[0] == "mouse")
			Input.mousePosition = new(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0);
		else if (!scripts.TryGetValue(words[0], out var script) || words.Length < 2)
			Console.WriteLine("unknown object: " + line);
		else
			Press(script, words[1], words.Length > 2 ? words[2] : "");
		Engine.Frame();
	}

	static void Press(MonoBehaviour script, string member, string value)
	{
		var method = script.GetType().GetMethod(member, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
		var field = script.GetType().GetField(member)?.GetValue(script);
		if (method != null)
			method.Invoke(script, method.GetParameters().Select(p => Convert.ChangeType(value, p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
		else if (field is Slider slider)
			slider.value = float.Parse(value, CultureInfo.InvariantCulture);
		else if (field is InputField input)
			input.text = value;
		else
			Console.WriteLine("unknown member: " + member);
	}

	// What the screen shows, then what was logged since the last time.
	void Show()
	{
		var d = dealer;
		var colour = typeof(dealer).GetFields().FirstOrDefault(f => f.FieldType == typeof(Color) && d.mainCam.backgroundColor.Equals(f.GetValue(d)))?.Name;
		Console.WriteLine("panels: " + string.Join(" ", Panels.Where(Shown).Select(p => p.name)));
		Console.WriteLine($"left {d.leftScore.text} {Top(d.left)} | right {d.rightScore.text} {Top(d.right)} | cool-down {d.CDmask.fillAmount:0.00}");
		Console.WriteLine("marks: " + string.Join(" ", Marks.Where(m => m.activeSelf).Select(m => m.name)));
		Console.WriteLine($"texts: {d.cardCountText.text} | {d.AIcardCount.text} | {d.AIStrength.text} | feedback: {anim.InputField.text}");
		Console.WriteLine($"camera: {colour ?? d.mainCam.backgroundColor.ToString()} | pointer at {mouse.transform.position}");
		foreach (var line in Engine.TakeLog())
			Console.WriteLine("> " + line);
	}
}
