// Stands in for the ex2D plug-in's exSpriteFont: holds text and colours, prints changed text; draws nothing.
using System;
using UnityEngine;

public class exSpriteFont : MonoBehaviour
{
	// Stand-in metrics: every character is this wide, every row this high (world units).
	private const float CharWidth = 6f;
	private const float LineHeight = 10f;

	private string _text = "";

	public Color topColor = Color.white;
	public Color botColor = Color.white;

	/// <summary>Setting a different text on an active object prints "text NAME: TEXT" to the console.</summary>
	public string text
	{
		get { return _text; }
		set
		{
			value = value ?? "";
			if (value == _text)
				return;
			_text = value;
			UpdateMesh();
			if (gameObject.activeInHierarchy)
				Console.WriteLine("text " + gameObject.name + ": " + value);
		}
	}

	void Awake()
	{
		UpdateMesh();
	}

	// As ex2D does, the text is a mesh in the object's MeshFilter (centred on the object), shown by its MeshRenderer.
	private void UpdateMesh()
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter == null)
			filter = gameObject.AddComponent<MeshFilter>();
		if (GetComponent<MeshRenderer>() == null)
			gameObject.AddComponent<MeshRenderer>();
		string[] rows = _text.Split('\n');
		int longest = 0;
		foreach (string row in rows)
			longest = Math.Max(longest, row.TrimEnd('\r').Length);
		float w = longest * CharWidth * 0.5f, h = _text.Length == 0 ? 0f : rows.Length * LineHeight * 0.5f;
		Mesh mesh = new Mesh();
		if (_text.Length > 0)
			mesh.vertices = new Vector3[] { new Vector3(-w, h, 0f), new Vector3(w, h, 0f), new Vector3(w, -h, 0f), new Vector3(-w, -h, 0f) };
		filter.mesh = mesh;
	}
}
