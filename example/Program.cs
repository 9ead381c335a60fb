// Plays Unity's part for the package: builds one scene in code, as a scene file would hold it, and runs its frames
// with the stand-in engine from stubs/, printing what happens once a second. No sound is heard.
using System;
using System.Linq;
using AudioBubbles;
using AudioBubbles.Examples;
using UnityEngine;

// A fixed seed makes every run print the same lines.
UnityEngine.Random.InitState(1);
GameObject Box(string name, Vector3 position, Vector3 size) {
	var box = new GameObject(name);
	box.transform.position = position;
	box.AddComponent<BoxCollider>().size = size;
	return box;
}
// The length comes back as samples over frequency: 10 s gives 441000 samples at 44100 Hz, read
// back as 10 s.
AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200));

// The player, with a camera that listens
var player = new GameObject("Player");
player.transform.position = new Vector3(0, 0, -15);
player.AddComponent<CharacterController>();
var camera = new GameObject("Camera");
// The parent is set first and the world position after, so the camera sits 1.6 above the player's
// feet and moves with it.
camera.transform.parent = player.transform;
camera.transform.position = new Vector3(0, 1.6f, -15);
camera.AddComponent<AudioListener>();
player.AddComponent<Player>().Camera = camera.AddComponent<Camera>();

// The bubble: wind while the listener is inside its volume, and birds that land on the ground around it
var profile = ScriptableObject.CreateInstance<AudioBubbleProfile>();
profile.Descriptors.Add(new AudioBubbleProfile.Descriptor {
	Name = "Wind", Ambient = true, AudioClips = { Clip("wind", 10) }, VolumeRange = new AudioRange(0.8f, 0.8f)
});
profile.Descriptors.Add(new AudioBubbleProfile.Descriptor {
	Name = "Bird", AudioClips = { Clip("chirp", 2) }, DelayRange = new AudioRange(1, 2),
	Spatialization = new AudioBubbleProfile.DescriptorSpatializationSettings {
		MinRadius = 3, MaxRadius = 6, Offset = new Vector3(0, 2, 0), Scale = new Vector3(1, 0, 1),
		Sticky = true, StickLayerMask = LayerMask.GetMask("Default")
	}
});
var bubbleObject = Box("Forest", Vector3.zero, new Vector3(10, 10, 10));
// Layer 2 is not in the Default mask (1), so casts made with that mask pass through this box.
bubbleObject.layer = 2;
var bubble = bubbleObject.AddComponent<AudioBubble>();
bubble.Profile = profile;
bubble.FadeTime = 2;

// The river, whose source the editor's Reset makes
var river = Box("River", new Vector3(-20, 0, 0), new Vector3(4, 1, 60));
var geometry = river.AddComponent<AudioGeometry>();
// Reset must be sent before AudioSource is used on the lines below.
river.SendMessage("Reset");
geometry.AudioSource.clip = Clip("water", 5);
geometry.AudioSource.Play();

// The radio behind a thick wall, its mask from the editor's Reset
var radio = new GameObject("Radio");
radio.transform.position = new Vector3(25, 1, 14);
var music = radio.AddComponent<AudioSource>();
music.clip = Clip("music", 30);
music.loop = true;
music.Play();
radio.AddComponent<AudioOcclusion>().OcclusionType = AudioOcclusionType.Double;
radio.SendMessage("Reset");
Box("Wall", new Vector3(25, 1.5f, 8), new Vector3(8, 3, 6));

var platform = new GameObject("Platform");
platform.AddComponent<BasicMovement>().Movement = new Vector3(0, 2, 0);

// 20 seconds at 60 frames a second: walk into the bubble, stay, then walk out to the right past the wall
for (int frame = 1; frame <= 1200; frame++) {
	// Time.time still holds the previous frame's end here, since Frame advances it: forward for
	// the first 3 s, right from 9 s on.
	Host.SetAxis("Vertical", Time.time < 3 ? 1 : 0);
	Host.SetAxis("Horizontal", Time.time >= 9 ? 1 : 0);
	Host.Frame(1 / 60f);
	// Every 60th frame, so once a second.
	if (frame % 60 == 0) {
		var entities = bubble.ActiveEntities.Select(e => $"{e.LinkedAudioSource.gameObject.name} at {e.LinkedAudioSource.transform.position} volume {e.LinkedAudioSource.volume:F2}{(e.LinkedAudioSource.isPlaying ? " playing" : "")}");
		Console.WriteLine($"{Time.time,5:F1}s player {player.transform.position} bubble {(bubble.ShouldPlay() ? "plays" : "silent")} [{string.Join("; ", entities)}] river {geometry.AudioSource.transform.position} radio cutoff {radio.GetComponent<AudioLowPassFilter>().cutoffFrequency:F0}");
	}
}
