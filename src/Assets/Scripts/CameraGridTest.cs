/*
 * Draws a magenta grid of slanted lines over the view as a gizmo when showGrid is on, using GL's
 * normalized 0 to 1 screen coordinates.
 */
using UnityEngine;

public class CameraGridTest : MonoBehaviour 
{
	public Material mat;
	public int gridSize;
	private float gridOffsetX;
	public float gridLineSpacing;
	public bool showGrid;

	void OnDrawGizmos()
	{
		if (!showGrid)
		{
			return;
		}
		GameObject sceneCamera = GameObject.Find("SceneCamera");
		if (sceneCamera != null)
		{
			// The slant grows with the SceneCamera's height-to-width ratio: 600 by 1200 pixels
			// gives 600*1.7425/1200 = 0.87125; if that camera is not found, the previous value is
			// kept.
			gridOffsetX = sceneCamera.GetComponent<Camera>().pixelRect.yMax * 1.7425f / sceneCamera.GetComponent<Camera>().pixelRect.xMax;
		}
		if (!mat)
		{
			Shader shader = Shader.Find("Hidden/Internal-Colored");
			mat = new Material(shader);
			mat.hideFlags = HideFlags.HideAndDontSave;
			mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
			mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
			mat.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
			mat.SetInt("_ZWrite", 0);
			// The first call only builds the material and returns, so lines appear from the
			// following gizmo pass.
			return;
		}
		GL.PushMatrix();
		this.mat.SetPass(0);
		GL.LoadOrtho();
		GL.Begin(GL.LINES);
		GL.Color (Color.magenta);
		for (int i = 0; i <= gridSize; i++)
		{
			GL.Vertex(new Vector3(1 - this.gridLineSpacing * i, 0, 0));
			GL.Vertex(new Vector3(1 + this.gridOffsetX - this.gridLineSpacing * i, 1, 0));

			GL.Vertex(new Vector3(0 + this.gridLineSpacing * i, 0, 0));
			GL.Vertex(new Vector3(0 - this.gridOffsetX + this.gridLineSpacing * i, 1, 0));
		}
		GL.End();
		GL.PopMatrix();
	}
}
