/*
 * Builds a curved wall as a procedural mesh: a band 1.2 thick centred on the given radius, swept
 * in the XY plane from angle 0 to arcAngle and running along Z from 4.5 to -4.5, with chamfered
 * edges on the -Z side. Setup fills preallocated vertex and index arrays with two flat end caps
 * and then five strips that sweep the cross-section along the arc. It assigns them to a new mesh
 * and gives the matching XY outline to the PolygonCollider2D. CleanUp frees that mesh, so it must
 * follow Setup.
 */
using UnityEngine;

public class ArcWallScript : MonoBehaviour {
    private Mesh mesh;
    /// <summary>
    /// Needs a MeshFilter and a PolygonCollider2D on this GameObject. arcAngle feeds Mathf.Cos and
    /// Mathf.Sin, so it is in radians and the wall turns counterclockwise in XY from the +X axis.
    /// </summary>
    public void Setup(float radius, float arcAngle) {
        GetComponent<MeshFilter>().mesh = mesh = new Mesh();
        // About nine sectors per radian plus one: a quarter turn of 1.5708 gives 9 * 1.5708 + 1 =
        // 15.14, truncated to 15. arcAngle 0 still gives 1 sector, so the later divisions by
        // sectors are never by zero.
        int sectors = (int)(9.0 * arcAngle + 1);
        int stacks = 5;
        // Two vertices per angle step per strip, plus 8 per end cap: with 15 sectors this is 2 *
        // 16 * 5 + 16 = 176, and count ends exactly at that length.
        Vector3[] vertices = new Vector3[2 * (sectors + 1) * stacks + 4 * 4];
        Vector3[] normalArray = new Vector3[2 * (sectors + 1) * stacks + 4 * 4];
        // Two triangles (6 indices) per sector per strip, plus 6 triangles (18 indices) per cap:
        // with 15 sectors this is 2 * 15 * 5 * 3 + 36 = 486.
        int[] triangleArray = new int[2 * sectors * stacks * 3 + 4 * 9];
        float radminOut = radius - 0.6f;
        float radmaxOut = radius + 0.6f;
        int count = 0;
        int countT = 0;
        float zpos = 4.5f;
        // stepz sizes both chamfers. stepz * flatFar1 makes each 0.07 deep along Z, so the side
        // faces stop at z = -4.43, and stepz * deltaRad = 0.14 * 1.2 makes each 0.168 wide along
        // the radius.
        float stepz = 0.14f;
        Vector2[] pointsArray = new Vector2[(sectors + 1) * 2];
        float deltaRad = radmaxOut - radminOut;
        float flatFar1 = 0.5f;
        // End cap at angle 0, whose eight points trace the cross-section: i0 and i1 are the outer
        // and inner radius at z = 4.5, i2 and i3 inner and outer at z = -4.43, i4 and i5 sit 0.168
        // in from each side at z = -4.43, and i6 and i7 are those same radii on the front plane z
        // = -4.5.
        float angle = 0.0f;
        // 0
        int i0 = count;
        vertices[count] = new Vector3(radmaxOut * Mathf.Cos(angle), radmaxOut * Mathf.Sin(angle), zpos);
        normalArray[count] = -Vector3.left;
        // 1
        count++;
        int i1 = count;
        vertices[count] = new Vector3(radminOut * Mathf.Cos(angle), radminOut * Mathf.Sin(angle), zpos);
        normalArray[count] = -Vector3.left;
        // 2
        count++;
        int i2 = count;
        vertices[count] = new Vector3(radminOut * Mathf.Cos(angle), radminOut * Mathf.Sin(angle), -zpos + stepz * flatFar1);
        normalArray[count] = -Vector3.left;
        // 3
        count++;
        int i3 = count;
        vertices[count] = new Vector3(radmaxOut * Mathf.Cos(angle), radmaxOut * Mathf.Sin(angle), -zpos + stepz * flatFar1);
        normalArray[count] = -Vector3.left;
        // 4
        count++;
        int i4 = count;
        vertices[count] = new Vector3((radmaxOut - stepz * deltaRad) * Mathf.Cos(angle), (radmaxOut - stepz * deltaRad) * Mathf.Sin(angle), -zpos + stepz * flatFar1);
        normalArray[count] = -Vector3.left;
        // 5
        count++;
        int i5 = count;
        vertices[count] = new Vector3((radminOut + stepz * deltaRad) * Mathf.Cos(angle), (radminOut + stepz * deltaRad) * Mathf.Sin(angle), -zpos + stepz * flatFar1);
        normalArray[count] = -Vector3.left;
        // 6
        count++;
        int i6 = count;
        vertices[count] = new Vector3((radmaxOut - stepz * deltaRad) * Mathf.Cos(angle), (radmaxOut - stepz * deltaRad) * Mathf.Sin(angle), -zpos);
        normalArray[count] = -Vector3.left;
        // 7
        count++;
        int i7 = count;
        vertices[count] = new Vector3((radminOut + stepz * deltaRad) * Mathf.Cos(angle), (radminOut + stepz * deltaRad) * Mathf.Sin(angle), -zpos);
        normalArray[count] = -Vector3.left;
        // 8
        count++;

        // toper part
        triangleArray[countT] = i0;
        countT++;
        triangleArray[countT] = i1;
        countT++;
        triangleArray[countT] = i2;
        countT++;

        // This and the triangle above form the main rectangle of the cap, from z = 4.5 to z =
        // -4.43 across the full thickness; the next four triangles fill the chamfer corners and
        // the thin front band.
        triangleArray[countT] = i0;
        countT++;
        triangleArray[countT] = i2;
        countT++;
        triangleArray[countT] = i3;
        countT++;

        triangleArray[countT] = i3;
        countT++;
        triangleArray[countT] = i4;
        countT++;
        triangleArray[countT] = i6;
        countT++;

        triangleArray[countT] = i4;
        countT++;
        triangleArray[countT] = i5;
        countT++;
        triangleArray[countT] = i7;
        countT++;

        triangleArray[countT] = i4;
        countT++;
        triangleArray[countT] = i7;
        countT++;
        triangleArray[countT] = i6;
        countT++;

        triangleArray[countT] = i5;
        countT++;
        triangleArray[countT] = i2;
        countT++;
        triangleArray[countT] = i7;
        countT++;


        // side A A

        int i8 = count;
        vertices[count] = new Vector3(radmaxOut * Mathf.Cos(arcAngle), radmaxOut * Mathf.Sin(arcAngle), zpos);
        normalArray[count] = -Vector3.left;
        // B 9
        count++;
        int i9 = count;
        vertices[count] = new Vector3(radminOut * Mathf.Cos(arcAngle), radminOut * Mathf.Sin(arcAngle), zpos);
        normalArray[count] = -Vector3.left;
        // C 10
        count++;
        int i10 = count;
        vertices[count] = new Vector3(radminOut * Mathf.Cos(arcAngle), radminOut * Mathf.Sin(arcAngle), -zpos + stepz * flatFar1);
        normalArray[count] = -Vector3.left;
        // D 11
        count++;
        int i11 = count;
        vertices[count] = new Vector3(radmaxOut * Mathf.Cos(arcAngle), radmaxOut * Mathf.Sin(arcAngle), -zpos + stepz * flatFar1);
        normalArray[count] = -Vector3.left;

        // E 12
        count++;
        int i12 = count;
        vertices[count] = new Vector3((radmaxOut - stepz * deltaRad) * Mathf.Cos(arcAngle), (radmaxOut - stepz * deltaRad) * Mathf.Sin(arcAngle), -zpos + stepz * flatFar1);
        normalArray[count] = -Vector3.left;
        // F 13
        count++;
        int i13 = count;
        vertices[count] = new Vector3((radminOut + stepz * deltaRad) * Mathf.Cos(arcAngle), (radminOut + stepz * deltaRad) * Mathf.Sin(arcAngle), -zpos + stepz * flatFar1);
        normalArray[count] = -Vector3.left;
        // G 14
        count++;
        int i14 = count;
        vertices[count] = new Vector3((radmaxOut - stepz * deltaRad) * Mathf.Cos(arcAngle), (radmaxOut - stepz * deltaRad) * Mathf.Sin(arcAngle), -zpos);
        normalArray[count] = -Vector3.left;
        // H 15
        count++;
        int i15 = count;
        vertices[count] = new Vector3((radminOut + stepz * deltaRad) * Mathf.Cos(arcAngle), (radminOut + stepz * deltaRad) * Mathf.Sin(arcAngle), -zpos);
        normalArray[count] = -Vector3.left;
        // 16
        count++;

        // toper part
        triangleArray[countT] = i8;
        countT++;
        triangleArray[countT] = i10;
        countT++;
        triangleArray[countT] = i9;
        countT++;

        triangleArray[countT] = i8;
        countT++;
        triangleArray[countT] = i11;
        countT++;
        triangleArray[countT] = i10;
        countT++;

        triangleArray[countT] = i11;
        countT++;
        triangleArray[countT] = i14;
        countT++;
        triangleArray[countT] = i12;
        countT++;

        triangleArray[countT] = i12;
        countT++;
        triangleArray[countT] = i15;
        countT++;
        triangleArray[countT] = i13;
        countT++;

        triangleArray[countT] = i12;
        countT++;
        triangleArray[countT] = i14;
        countT++;
        triangleArray[countT] = i15;
        countT++;

        triangleArray[countT] = i13;
        countT++;
        triangleArray[countT] = i15;
        countT++;
        triangleArray[countT] = i10;
        countT++;

        // Five strips sweep the cross-section around the arc: outer face, outer bevel, front flat,
        // inner bevel, and inner face. Each strip joins (fromZ, fromRadius) to
        // (toZ, toRadius).
        for (int i = 0; i < stacks; i++) {
            float fromZ;
            float toZ;
            float fromRadius;
            float toRadius;
            switch (i) {
                default:
                    fromZ = zpos;
                    toZ = -zpos + stepz * flatFar1;
                    fromRadius = radmaxOut;
                    toRadius = radmaxOut;
                    break;
                case 1:
                    fromZ = -zpos + stepz * flatFar1;
                    toZ = -zpos;
                    fromRadius = radmaxOut;
                    toRadius = radmaxOut - stepz * deltaRad;
                    break;
                case 2:
                    fromZ = -zpos;
                    toZ = -zpos;
                    fromRadius = radmaxOut - stepz * deltaRad;
                    toRadius = radminOut + stepz * deltaRad;
                    break;
                case 3:
                    fromZ = -zpos;
                    toZ = -zpos + stepz * flatFar1;
                    fromRadius = radminOut + stepz * deltaRad;
                    toRadius = radminOut;
                    break;
                case 4:
                    fromZ = -zpos + stepz * flatFar1;
                    toZ = zpos;
                    fromRadius = radminOut;
                    toRadius = radminOut;
                    break;
            }

            // Takes sectors + 1 angle steps from 0 to arcAngle inclusive; with 15 sectors over
            // 1.5708, each step is 0.1047 radians.
            for (int j = 0; j <= sectors; j++) {
                float baseangle = arcAngle * j / sectors;
                vertices[count] = new Vector3(fromRadius * Mathf.Cos(baseangle), fromRadius * Mathf.Sin(baseangle), fromZ);
                normalArray[count] = -Vector3.left;
                count++;
                vertices[count] = new Vector3(toRadius * Mathf.Cos(baseangle), toRadius * Mathf.Sin(baseangle), toZ);
                normalArray[count] = -Vector3.left;
                count++;
                // At this point count - 2 and count - 1 are this step's pair, and count and count
                // + 1 will be the next step's pair. Each sector therefore becomes the quad (from
                // j, to j, from j+1) plus (to j, to j+1, from j+1). The last step has no next pair
                // and adds no triangles.
                if (j >= sectors)
                    continue;
                triangleArray[countT] = count - 2;
                countT++;
                triangleArray[countT] = count - 1;
                countT++;
                triangleArray[countT] = count;
                countT++;

                triangleArray[countT] = count - 1;
                countT++;
                triangleArray[countT] = count + 1;
                countT++;
                triangleArray[countT] = count;
                countT++;
            }


        }
        // The collider outline puts outer rim points forward into the first half and inner rim
        // points backward into the second half, so the polygon runs out along the outer arc and
        // back along the inner one without crossing. With 15 sectors, j = 0 writes slots 0 and 31,
        // and j = 15 writes slots 15 and 16.
        for (int j = 0; j <= sectors; j++) {
            float angle2 = arcAngle * j / sectors;
            float a = Mathf.Cos(angle2);
            float b = Mathf.Sin(angle2);
            Vector2 pointsA = new Vector2(radmaxOut * a, radmaxOut * b);

            pointsArray[j] = pointsA;
            pointsArray[(sectors + 1) * 2 - 1 - j] = new Vector2(radminOut * a, radminOut * b);
        }
        mesh.vertices = vertices;
        mesh.triangles = triangleArray;
        mesh.normals = normalArray;
        mesh.RecalculateBounds();
        // Recomputes normals from the triangle winding, replacing the array assigned above;
        // because each cap and strip has its own vertices, the edges between them stay sharp.
        mesh.RecalculateNormals();
        gameObject.GetComponent<PolygonCollider2D>().points = pointsArray;
    }
    /// <summary>
    /// Empties and destroys the mesh made by Setup; before Setup runs, the field is null.
    /// </summary>
    public void CleanUp() {
        mesh.Clear();
        Destroy(mesh);
    }
}
