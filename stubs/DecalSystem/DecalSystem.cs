// Stand-in for the Edelweiss skinned decal system: a projector takes the mesh vertices inside its box; no cutting, UVs or skinning.
using System.Collections.Generic;
using UnityEngine;
using Edelweiss.DecalSystem;

public class DS_SkinnedDecals : MonoBehaviour
{
	public UVRectangle[] uvRectangles = { new UVRectangle() };
	SkinnedDecalsMeshRenderer[] m_renderers;

	/// The renderers under this object; one is created on first use when there is none.
	public SkinnedDecalsMeshRenderer[] SkinnedDecalsMeshRenderers
	{
		get
		{
			if (m_renderers == null || m_renderers.Length == 0 || m_renderers[0] == null)
				m_renderers = GetComponentsInChildren<SkinnedDecalsMeshRenderer>(true);
			if (m_renderers.Length == 0)
			{
				GameObject go = new GameObject("Decals Mesh Renderer");
				go.transform.parent = transform;
				go.AddComponent<SkinnedMeshRenderer>();
				m_renderers = new[] { go.AddComponent<SkinnedDecalsMeshRenderer>() };
			}
			return m_renderers;
		}
		set { m_renderers = value; }
	}

	public void UpdateSkinnedDecalsMeshes(SkinnedDecalsMesh decalsMesh)
	{
		SkinnedMeshRenderer smr = SkinnedDecalsMeshRenderers[0].SkinnedMeshRenderer;
		if (smr.sharedMesh == null)
			smr.sharedMesh = new Mesh();
		Mesh mesh = smr.sharedMesh;
		mesh.vertices = decalsMesh.m_vertices.ToArray();
		if (mesh.colors.Length != mesh.vertices.Length)
			mesh.colors = new Color[0];
	}
}

namespace Edelweiss.DecalSystem
{
	public class UVRectangle { }

	public class SkinnedDecalsMeshRenderer : MonoBehaviour
	{
		public SkinnedMeshRenderer SkinnedMeshRenderer
		{
			get
			{
				SkinnedMeshRenderer r = GetComponent<SkinnedMeshRenderer>();
				return r != null ? r : gameObject.AddComponent<SkinnedMeshRenderer>();
			}
		}
	}

	public class SkinnedDecalProjector
	{
		public Vector3 Position, Scale;
		public Quaternion Rotation;
		/// <summary>
		/// Only Position, Rotation and Scale are used here. Add keeps every vertex inside the box
		/// whatever CullingAngle says, whereas the library drops triangles whose angle to the
		/// projection direction exceeds it.
		/// </summary>
		public float CullingAngle, MeshOffset;
		public int UVRectangleIndex, UV2RectangleIndex;
		public int DecalsMeshLowerVertexIndex { get; internal set; }
		public int DecalsMeshUpperVertexIndex { get; internal set; } = -1;

		public SkinnedDecalProjector(Vector3 position, Quaternion rotation, Vector3 scale, float cullingAngle, float meshOffset, int uvRectangleIndex, int uv2RectangleIndex)
		{
			Position = position; Rotation = rotation; Scale = scale;
			CullingAngle = cullingAngle; MeshOffset = meshOffset;
			UVRectangleIndex = uvRectangleIndex; UV2RectangleIndex = uv2RectangleIndex;
		}
	}

	/// Decal vertices (world space) of all projectors, in projector order; the last added projector is the active one.
	public class SkinnedDecalsMesh
	{
		internal readonly List<Vector3> m_vertices = new List<Vector3>();
		readonly List<SkinnedDecalProjector> m_projectors = new List<SkinnedDecalProjector>();

		public SkinnedDecalsMesh(DS_SkinnedDecals decals) { }

		public void AddProjector(SkinnedDecalProjector projector)
		{
			projector.DecalsMeshLowerVertexIndex = m_vertices.Count;
			projector.DecalsMeshUpperVertexIndex = m_vertices.Count - 1;
			m_projectors.Add(projector);
		}

		public void RemoveProjector(SkinnedDecalProjector projector)
		{
			int index = m_projectors.IndexOf(projector);
			if (index < 0)
				return;
			int count = projector.DecalsMeshUpperVertexIndex - projector.DecalsMeshLowerVertexIndex + 1;
			m_vertices.RemoveRange(projector.DecalsMeshLowerVertexIndex, count);
			m_projectors.RemoveAt(index);
			for (int i = index; i < m_projectors.Count; i++)
			{
				m_projectors[i].DecalsMeshLowerVertexIndex -= count;
				m_projectors[i].DecalsMeshUpperVertexIndex -= count;
			}
		}

		public void Add(Mesh mesh, Transform[] bones, SkinQuality quality, Matrix4x4 worldToLocalMatrix, Matrix4x4 localToWorldMatrix)
		{
			if (m_projectors.Count == 0)
				return;
			SkinnedDecalProjector p = m_projectors[m_projectors.Count - 1];
			Matrix4x4 toProjector = Matrix4x4.TRS(p.Position, p.Rotation, p.Scale).inverse;
			foreach (Vector3 v in mesh.vertices)
			{
				Vector3 world = localToWorldMatrix.MultiplyPoint3x4(v);
				Vector3 local = toProjector.MultiplyPoint3x4(world);
				if (Mathf.Abs(local.x) <= 0.5f && Mathf.Abs(local.y) <= 0.5f && Mathf.Abs(local.z) <= 0.5f)
					m_vertices.Add(world);
			}
			p.DecalsMeshUpperVertexIndex = m_vertices.Count - 1;
		}

		/// <summary>
		/// Empty in this stub, so MeshOffset never moves the active projector's vertices, which the
		/// library shifts off the surface by that offset.
		/// </summary>
		public void OffsetActiveProjectorVertices() { }
	}

	public class SkinnedDecalsMeshCutter
	{
		public void CutDecalsPlanes(SkinnedDecalsMesh decalsMesh) { }
	}
}
