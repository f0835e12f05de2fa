/*
 * Projects decals onto a skinned character mesh through the Edelweiss decal library and controls
 * which ones show, per target transform and side. GenerateDecal casts a ray from a viewport point
 * against character layers and builds a projector at the hit. It adds the projector to the shared
 * decals mesh and files it under decalTarget, hidden with alpha 0 vertex colours.
 * AddDecal(Transform, SideDecal) later reveals one hidden decal of a side by setting its alpha to
 * 1, and HideAllDecals sets every alpha back to 0. All work is gated on isEnabled, which Awake
 * also checks before creating the decals instance.
 */
using Edelweiss.DecalSystem;
using System.Collections.Generic;
using UnityEngine;

public class DecalSystem : Singleton<DecalSystem>
{
    /// <summary>
    /// Links one projector to the side it was made for and records whether its vertices are
    /// currently opaque.
    /// </summary>
    public class DirectionDecals
    {
        public SkinnedDecalProjector decalProjector;
        public bool isVisibled;
        public SideDecal sideDecal;

    }

    public enum SideDecal
    {
        SD_LEFT = 0,
        SD_RIGHT = 1,
        SD_TOP = 2,
        SD_FRONT = 3,
        SD_BACK = 4,
    }

    public GameObject decalsPrefab;
    /// <summary>
    /// Distance by which the projector is pulled back from the hit point toward the camera, along
    /// the ray.
    /// </summary>
    public float decalProjectorOffset = 0.5f;
    public Vector3 decalProjectorScale = new Vector3(0.2f, 2f, 0.2f);
    public float cullingAngle = 90f;
    public float meshOffset = 0.001f;
    public bool isEnabled;
    public LayerMask characterMask;
    /// <summary>
    /// Once this many projectors exist, GenerateDecal drops the oldest one before it adds a new
    /// one.
    /// </summary>
    public int maxDecals = 20;

    private DS_SkinnedDecals m_Decals;
    private SkinnedDecalsMesh m_DecalsMesh;
    private SkinnedDecalsMeshCutter m_DecalsMeshCutter;

    /// <summary>
    /// Index of the UV rectangle used for the next decal.
    /// </summary>
    private int m_UVRectangleIndex;
    private int m_ColorIndex;
    /// <summary>
    /// Projectors in creation order, so index 0 is the oldest and is the one dropped at maxDecals.
    /// </summary>
    private List<SkinnedDecalProjector> m_DecalProjectors = new List<SkinnedDecalProjector>();
    /// <summary>
    /// Groups decals by the transform passed to GenerateDecal, so AddDecal can find them by target
    /// and side.
    /// </summary>
    private Dictionary<Transform, List<DirectionDecals>> m_BoundDecalProjectors = new Dictionary<Transform, List<DirectionDecals>>();
    /// <summary>
    /// One colour per decal-mesh vertex, appended in projector order. After each change the whole
    /// list is copied to the renderer mesh's colours, so its alpha values decide which decals show.
    /// </summary>
    private List<Color> m_VertexColors = new List<Color>();

    /// <summary>
    /// Steps through the UV rectangles in turn; for example, with 3 rectangles the index goes 0, 1,
    /// 2, 0.
    /// </summary>
    private void NextUVRectangleIndex()
    {
        m_UVRectangleIndex++;
        if (m_UVRectangleIndex >= m_Decals.uvRectangles.Length)
        {
            m_UVRectangleIndex = 0;
        }
    }

    // Use this for initialization
    void Awake()
    {
        // Without isEnabled nothing is created here, which is why the other methods check
        // isEnabled before they use m_Decals or m_DecalsMesh.
        if (this.isEnabled)
        {
            GameObject instance = Instantiate(decalsPrefab) as GameObject;
            m_Decals = instance.GetComponentInChildren<DS_SkinnedDecals>();
            // If the prefab lacks the component, m_DecalsMesh and the cutter stay null.
            if (m_Decals == null)
            {
                Debug.LogError("The 'decalsPrefab' does not contain a 'DS_SkinnedDecals' instance!");
                return;
            }

            m_DecalsMesh = new SkinnedDecalsMesh(m_Decals);
            m_DecalsMeshCutter = new SkinnedDecalsMeshCutter();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void RemoveAllDecals()
    {
        if (this.isEnabled)
        {
            // Removes from the end of the list, so each RemoveAt leaves the earlier entries where
            // they are.
            while (m_DecalProjectors.Count > 0)
            {
                SkinnedDecalProjector projector = m_DecalProjectors[m_DecalProjectors.Count - 1];
                m_DecalsMesh.RemoveProjector(projector);
                m_DecalProjectors.RemoveAt(m_DecalProjectors.Count - 1);
            }
            m_VertexColors.Clear();
            m_BoundDecalProjectors.Clear();
            // Uploading the emptied mesh takes the removed decals off the renderer.
            m_Decals.UpdateSkinnedDecalsMeshes(m_DecalsMesh);
        }
        
    }

    public bool GenerateDecal(GameObject root, Transform decalTarget, Vector3 point, SideDecal sideDecal)
    {
        bool isResult = false;
        if (this.isEnabled)
        {
            // Drops the oldest decal first, its colours and its bound entry with it, because
            // m_VertexColors holds the vertices of all decals in projector order.
            if (m_DecalProjectors.Count >= maxDecals)
            {
                SkinnedDecalProjector oldProjector = m_DecalProjectors[0];
                // Removes colours 0 through the oldest projector's upper vertex index; for
                // example, an upper index of 47 removes the first 48 entries.
                m_VertexColors.RemoveRange(0, oldProjector.DecalsMeshUpperVertexIndex + 1);
                m_DecalProjectors.RemoveAt(0);
                m_DecalsMesh.RemoveProjector(oldProjector);
                // Clearing the projector from every target's list stops AddDecal and HideAllDecals
                // from indexing colours of a projector that has left the mesh.
                foreach (List<DirectionDecals> listDecals in m_BoundDecalProjectors.Values)
                {
                    listDecals.RemoveAll(decal => decal.decalProjector == oldProjector);
                }
            }
            // point is in viewport coordinates, where x and y run from 0 to 1 across the main
            // camera; for example, (0.5, 0.5) casts through the centre.
            Ray ray = Camera.main.ViewportPointToRay(point);
            RaycastHit hitInfo;
            // Only colliders on characterMask layers can be hit. A miss returns false with no
            // decal added, although the eviction above has already happened.
            if (Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, this.characterMask))
            {
            
                Vector3 decalPosition = hitInfo.point - decalProjectorOffset * ray.direction.normalized;

                // The projector faces along the camera's up, with its own up pointing back at the
                // camera. A random turn about that up axis then spins each decal differently in
                // the view.
                Quaternion decalRotation = Quaternion.LookRotation(
                    Camera.main.transform.up,
                    -Camera.main.transform.forward
                );
                Quaternion randomQuaternion = Quaternion.Euler(0f, Random.Range(0f, 360f), 0f);
                decalRotation *= randomQuaternion;

                SkinnedMeshRenderer skinnedMeshRenderer = null;
                // root itself must carry the SkinnedMeshRenderer. A null root, a missing renderer
                // or a missing sharedMesh adds no decal.
                if (root != null)
                {
                    skinnedMeshRenderer = root.GetComponent<SkinnedMeshRenderer>();
                }
                if (skinnedMeshRenderer != null)
                {
                    Mesh mesh = skinnedMeshRenderer.sharedMesh;

                    if (mesh != null)
                    {
                        SkinnedDecalProjector projector = new SkinnedDecalProjector(
                            decalPosition,
                            decalRotation,
                            decalProjectorScale,
                            cullingAngle,
                            meshOffset,
                            m_UVRectangleIndex,
                            m_UVRectangleIndex

						);

                        m_DecalProjectors.Add(projector);

                        m_DecalsMesh.AddProjector(projector);

                        // Add the collider's mesh & projector to the decals mesh
                        Matrix4x4 worldToLocalMatrix = root.renderer.transform.worldToLocalMatrix;
                        Matrix4x4 localToWorldMatrix = root.renderer.transform.localToWorldMatrix;

                        // Adds the character mesh with its bones and both transform matrices, so
                        // the active projector's geometry is built from that skinned mesh.
                        m_DecalsMesh.Add(mesh, skinnedMeshRenderer.bones, skinnedMeshRenderer.quality, worldToLocalMatrix, localToWorldMatrix);

                        // Cuts and offsets the active projector's vertices, then uploads the
                        // combined decals mesh to its renderers.
                        m_DecalsMeshCutter.CutDecalsPlanes(m_DecalsMesh);
                        m_DecalsMesh.OffsetActiveProjectorVertices();
                        m_Decals.UpdateSkinnedDecalsMeshes(m_DecalsMesh);

                        Color color = Color.white;
                        color.a = 0f;
                        // Appends one transparent colour per vertex of the new projector, which is
                        // upper minus lower plus one; for example, indices 48 to 95 add 48
                        // entries, so the decal starts hidden.
                        for (int i = 0; i < projector.DecalsMeshUpperVertexIndex - projector.DecalsMeshLowerVertexIndex + 1; i++)
                        {
                            this.m_VertexColors.Add(color);
                        }

                        // Only the first decals renderer receives the colours. The list replaces
                        // that mesh's colours whole, and Unity requires it to match the mesh's
                        // vertex count.
                        m_Decals.SkinnedDecalsMeshRenderers[0].SkinnedMeshRenderer.sharedMesh.colors = m_VertexColors.ToArray();
                        isResult = true;
                        List<DirectionDecals> listDecalProjector = null;
                        // Creates the target's list on first use, and later decals for the same
                        // transform are appended to it.
                        if (this.m_BoundDecalProjectors.ContainsKey(decalTarget) == false)
                        {
                            listDecalProjector = new List<DirectionDecals>();
                            this.m_BoundDecalProjectors.Add(decalTarget, listDecalProjector);
                        }
                        else
                        {
                            listDecalProjector = this.m_BoundDecalProjectors[decalTarget];

                        }

                        DirectionDecals dirDecals = new DirectionDecals();
                        dirDecals.decalProjector = projector;
                        dirDecals.isVisibled = false;
                        dirDecals.sideDecal = sideDecal;
                        listDecalProjector.Add(dirDecals);

                        // Advances the UV rectangle, so the next decal uses a different rectangle.
                        NextUVRectangleIndex();
                        NextColorIndex();
                    }
                }
            }
           
        }
        return isResult;
    }

    /// <summary>
    /// Sets every bound decal's vertices to alpha 0 and clears isVisibled, so AddDecal can reveal
    /// them again. The upload is skipped when the renderer has no mesh.
    /// </summary>
    public void HideAllDecals()
    {
        if (this.isEnabled)
        {
            foreach (List<DirectionDecals> listDecals in this.m_BoundDecalProjectors.Values)
            {
                foreach (DirectionDecals decal in listDecals)
                {
                    Color color = Color.white;
                    color.a = 0f;
                    for (int j = 0; j < decal.decalProjector.DecalsMeshUpperVertexIndex - decal.decalProjector.DecalsMeshLowerVertexIndex + 1; j++)
                    {
                        m_VertexColors[decal.decalProjector.DecalsMeshLowerVertexIndex + j] = color;
                    }
                    decal.isVisibled = false;
                }
            }
            if (m_Decals.SkinnedDecalsMeshRenderers[0].SkinnedMeshRenderer.sharedMesh != null)
            {
                m_Decals.SkinnedDecalsMeshRenderers[0].SkinnedMeshRenderer.sharedMesh.colors = m_VertexColors.ToArray();
            }
        }
            
    }

    public void AddDecal(GameObject target, Vector3 point, Vector3 direction)
    {

    }

    /// <summary>
    /// Reveals at most one decal: the first still-hidden one with the given side in decalTarget's
    /// list. For example, with two hidden SD_LEFT decals, two calls show both and a third call does
    /// nothing.
    /// </summary>
    public void AddDecal(Transform decalTarget, SideDecal sideDecal)
    {
        if (this.isEnabled)
        {
            if (this.m_BoundDecalProjectors.ContainsKey(decalTarget))
            {
                List<DirectionDecals> listDecal = m_BoundDecalProjectors[decalTarget];
                if (listDecal != null)
                {
                    foreach (DirectionDecals decal in listDecal)
                    {
                        if (decal.sideDecal == sideDecal && decal.isVisibled == false)
                        {
                            Color color = Color.white;
                            color.a = 1f;
                            for (int j = 0; j < decal.decalProjector.DecalsMeshUpperVertexIndex - decal.decalProjector.DecalsMeshLowerVertexIndex + 1; j++)
                            {
                                m_VertexColors[decal.decalProjector.DecalsMeshLowerVertexIndex + j] = color;
                            }
                            m_Decals.SkinnedDecalsMeshRenderers[0].SkinnedMeshRenderer.sharedMesh.colors = m_VertexColors.ToArray();
                            decal.isVisibled = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                // An unknown target only logs a warning and changes nothing.
                Debug.LogWarning("!----------- Decal System not contains this decal target! " + decalTarget.name + " : "+ sideDecal);
            }
        }
       

    }

    /// <summary>
    /// Cycles m_ColorIndex through 0, 1, 2 and back to 0.
    /// </summary>
    private void NextColorIndex()
    {
        this.m_ColorIndex++;
        if (this.m_ColorIndex > 2)
        {
            this.m_ColorIndex = 0;
        }
    }
}
