/*
 * Gives an object a horizontal vision cone and draws it as a mesh. While enabled, a coroutine
 * scans every 0.2 seconds for targets inside viewRadius and viewAngle that no obstacle ray blocks.
 * If the current player is among them, it records the configured facts, puts the player into
 * sequence state and fires a teleport event. Every LateUpdate, rays are cast at even angle steps
 * and a bisection search refines where the hits switch between obstacle and open, or jump in
 * distance. The points are then moved into local space around a lowered apex and passed to
 * AreaCollider.CreateArea.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Calberix.core;

namespace Calberix.EyeCone
{
    public class FieldOfView : MonoBehaviour
    {
        /// <summary>
        /// Result of one ray from ViewCast: whether an obstacle was hit, the end point in world
        /// space, the ray length, and the world yaw in degrees it was cast at.
        /// </summary>
        public struct ViewCastInfo
        {
            public bool hit;
            public Vector3 point;
            public float dst;
            public float angle;

            public ViewCastInfo(bool _hit, Vector3 _point, float _dst, float _angle)
            {
                hit = _hit;
                point = _point;
                dst = _dst;
                angle = _angle;
            }
        }

        /// <summary>
        /// Pair of points on either side of a silhouette edge; a point left at Vector3.zero means
        /// that side was never reached, and DrawFieldOfView skips it.
        /// </summary>
        public struct EdgeInfo
        {
            public Vector3 pointA;
            public Vector3 pointB;

            public EdgeInfo(Vector3 _pointA, Vector3 _pointB)
            {
                pointA = _pointA;
                pointB = _pointB;
            }
        }

        /// <summary>
        /// Each entry's x and y are passed to WorldInfo.NewFact, in array order, when the player is
        /// seen.
        /// </summary>
        public VectorStringDouble[] NewFact;

        public float viewRadius;
        [Range(0, 360)]
        public float viewAngle;

        public LayerMask targetMask;
        public LayerMask obstacleMask;

        /// <summary>
        /// Rays per degree of viewAngle in the mesh; for example, 90 degrees at 0.5 gives 45 steps.
        /// </summary>
        public float meshResolution;
        /// <summary>
        /// Bisection passes FindEdge runs per detected edge; each pass halves the angular gap.
        /// </summary>
        public int edgeResolveIterations;
        /// <summary>
        /// Difference in hit distance, in world units, between neighbouring rays that counts as an
        /// edge even when both rays hit obstacles.
        /// </summary>
        public float edgeDstThreshold;

        public MeshFilter viewMeshFilter;
        Mesh viewMesh;

        [HideInInspector]
        public List<Transform> visibleTargets = new List<Transform>();

        public float Height = 5f;

        private void AddFact()
        {
            for (int i = 0; i < NewFact.Length; i++)
            {
                PartyManager.Instance.WorldInfo.NewFact(NewFact[i].x, NewFact[i].y);
            }
        }

        void Start()
        {
            viewMesh = new Mesh();
            viewMesh.name = "View Mesh";
            viewMeshFilter.mesh = viewMesh;
        }

        private void OnEnable()
        {
            // Started by name so that StopCoroutine with the same string in OnDisable can stop it;
            // the first scan happens 0.2 seconds after enabling.
            StartCoroutine("FindTargetsWithDelay", .2f);
        }

        private void OnDisable()
        {
            StopCoroutine("FindTargetsWithDelay");
        }

        IEnumerator FindTargetsWithDelay(float delay)
        {
            while (true)
            {
                yield return new WaitForSeconds(delay);
                FindVisibleTargets();
            }
        }

        void LateUpdate()
        {
            DrawFieldOfView();
        }

        void FindVisibleTargets()
        {
            // The list is rebuilt from scratch on each scan, so it only holds targets seen in the
            // latest pass.
            visibleTargets.Clear();
            Collider[] targetsInViewRadius = Physics.OverlapSphere(transform.position, viewRadius, targetMask);

            for (int i = 0; i < targetsInViewRadius.Length; i++)
            {
                Transform target = targetsInViewRadius[i].transform;
                Vector3 dirToTarget = (target.position - transform.position);
                // Flattening the direction makes the cone test use yaw only, so targets above or
                // below still count; the distance below stays full 3D.
                dirToTarget.y = 0;
                dirToTarget.Normalize();

                if (Vector3.Angle(transform.forward, dirToTarget) < viewAngle / 2)  // check if it's within the cone
                {
                    float dstToTarget = Vector3.Distance(transform.position, target.position); // check distance


                    if (!Physics.Raycast(transform.position, dirToTarget, dstToTarget, obstacleMask))  // draw raycast, if it has no obstacle means can see target
                    {
                        // Runs on every scan in which the current player is visible, so with the
                        // 0.2 second delay the facts, state change and teleport event are sent
                        // again on each scan while the player stays in the cone.
                        if (target.gameObject == AreaController.Instance.CurrPlayer)
                        {
                            AddFact();
                            AreaController.Instance.CurrPlayer.GetComponent<PlayerController>().ControllerState =
                                PlayerController.PlayerControllerState.Sequence;

                            EventManager.Instance.TriggerEvent(new TeleportPlayerEvent(AlterPuzzleController.Instance.gameObject.name, AlterPuzzleController.DestinationPortal));
                        }

                        visibleTargets.Add(target);
                    }
                }
            }
        }

        void DrawFieldOfView()
        {
            // Worked example: viewAngle 90 and meshResolution 0.5 give stepCount 45 and
            // stepAngleSize 2, so 46 rays go from yaw-45 to yaw+45 inclusive.
            int stepCount = Mathf.RoundToInt(viewAngle * meshResolution);
            float stepAngleSize = viewAngle / stepCount;
            List<Vector3> viewPoints = new List<Vector3>();
            ViewCastInfo oldViewCast = new ViewCastInfo();
            for (int i = 0; i <= stepCount; i++)
            {
                float angle = transform.eulerAngles.y - viewAngle / 2 + stepAngleSize * i;

                ViewCastInfo newViewCast = ViewCast(angle);

                // The first ray has no neighbour; after it, an edge is searched when one ray hits
                // and the other doesn't, or both hit at distances more than edgeDstThreshold
                // apart.
                if (i > 0)
                {
                    bool edgeDstThresholdExceeded = Mathf.Abs(oldViewCast.dst - newViewCast.dst) > edgeDstThreshold;
                    if (oldViewCast.hit != newViewCast.hit || (oldViewCast.hit && newViewCast.hit && edgeDstThresholdExceeded))
                    {
                        EdgeInfo edge = FindEdge(oldViewCast, newViewCast);
                        if (edge.pointA != Vector3.zero)
                        {
                            viewPoints.Add(edge.pointA);
                        }
                        if (edge.pointB != Vector3.zero)
                        {
                            viewPoints.Add(edge.pointB);
                        }
                    }

                }

                // Edge points are added before this ray's point so the list stays ordered by angle
                // for the fan.
                viewPoints.Add(newViewCast.point);
                oldViewCast = newViewCast;
            }

            int vertexCount = viewPoints.Count + 1;
            Vector3[] vertices = new Vector3[vertexCount];
            // Vertex 0 is the apex of the fan, at the object's local origin moved down by Height;
            // the ray points follow in local space so the mesh stays relative to this transform.
            vertices[0] = Vector3.zero + new Vector3(0f, -Height, 0f);

            for (int i = 0; i < vertexCount - 1; i++)
            {
                vertices[i + 1] = transform.InverseTransformPoint(viewPoints[i]);
            }

            AreaCollider.CreateArea(ref viewMesh, new List<Vector3>(vertices));
        }

        EdgeInfo FindEdge(ViewCastInfo minViewCast, ViewCastInfo maxViewCast)
        {
            float minAngle = minViewCast.angle;
            float maxAngle = maxViewCast.angle;
            Vector3 minPoint = Vector3.zero;
            Vector3 maxPoint = Vector3.zero;

            // Bisection: the midpoint ray replaces the min side when it matches the min ray's hit
            // state and distance, otherwise the max side. With a 2 degree step and 4 iterations,
            // the edge is pinned to within 0.125 degrees.
            for (int i = 0; i < edgeResolveIterations; i++)
            {
                float angle = (minAngle + maxAngle) / 2;
                ViewCastInfo newViewCast = ViewCast(angle);

                bool edgeDstThresholdExceeded = Mathf.Abs(minViewCast.dst - newViewCast.dst) > edgeDstThreshold;
                if (newViewCast.hit == minViewCast.hit && !edgeDstThresholdExceeded)
                {
                    minAngle = angle;
                    minPoint = newViewCast.point;
                }
                else
                {
                    maxAngle = angle;
                    maxPoint = newViewCast.point;
                }
            }

            return new EdgeInfo(minPoint, maxPoint);
        }

        ViewCastInfo ViewCast(float globalAngle)
        {
            Vector3 dir = DirFromAngle(globalAngle, true);
            RaycastHit hit;

            // A miss ends at viewRadius along dir, so open space still gives the cone its outer
            // rim.
            if (Physics.Raycast(transform.position, dir, out hit, viewRadius, obstacleMask))
            {
                return new ViewCastInfo(true, hit.point, hit.distance, globalAngle);
            }
            else
            {
                return new ViewCastInfo(false, transform.position + dir * viewRadius, viewRadius, globalAngle);
            }
        }

        public Vector3 DirFromAngle(float angleInDegrees, bool angleIsGlobal)
        {
            if (!angleIsGlobal)
            {
                angleInDegrees += transform.eulerAngles.y;
            }

            // The Y component is minus the sine of the object's pitch, so the rays tilt with the
            // object's x rotation; x and z come from the yaw alone.
            float angleInDegreesX = Mathf.Sin(transform.eulerAngles.x * Mathf.Deg2Rad) * -1;
            return new Vector3(Mathf.Sin(angleInDegrees * Mathf.Deg2Rad), angleInDegreesX, Mathf.Cos(angleInDegrees * Mathf.Deg2Rad));
        }
    }
}
