/*
 * Builds a flat fan mesh for a view sector of width angle and reach radius, and tests points
 * against its outline. Start clamps the inputs, allocates buffers and runs one pass: rays at fixed
 * angular steps and at both edges stop at the nearest obstacle hit or at radius, while obstacle
 * silhouette points add outline vertices and record angle spans in colInfo so steps inside those
 * spans are skipped. The points, ordered from the left edge rightward and bracketed by the eye
 * position, become the triangle fan and, in local space, the polygon that IsPositionInFieldOfView
 * checks.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]

public class FieldOfView : MonoBehaviour
{
	private MeshFilter meshFilter;
	private MeshRenderer meshRenderer;
	private Mesh mesh;
	
	// 視界の扇の図形を生成する際の図形情報バッファ
	private Vector3[] vertices;
	/// <summary>
	/// These buffers and triIndices are all sized from baseMeshVertexCount by CreateMeshInfo;
	/// triIndices holds (baseMeshVertexCount-2)*3 entries for a triangle fan.
	/// </summary>
	private Vector2[] uvs;
	private Color[] colors;
	private int[] triIndices;
	
	// 視界ポリゴンの最外郭頂点リスト
	private List<Vector3> fieldOfViewVertex = new List<Vector3>();
	
	// Field of Viewのグラフィックパラメータ
	public Material material;
	public bool forMobile;
	public float radius = 10f;	// 視界距離
	public float angle;	// 視界角度
	/// <summary>
	/// Set in Awake to half of angle; this class does not read it again.
	/// </summary>
	public float cAngle;	// 視界角度
	/// <summary>
	/// Number of extra rays on each side of the center ray; with 5, eleven step rays are cast in
	/// all (one center plus five per side), besides the two edge rays.
	/// </summary>
	public int fieldOfViewDetailLevel = 5;	// 視界ポリゴンの補間レベル
	/// <summary>
	/// Starting vertex buffer size; SetVertexPosition raises it when the outline has more points
	/// than this.
	/// </summary>
	public int baseMeshVertexCount = 20;	// 視界ポリゴンの最大点配列サイズ
		
	// メッシュの配列数を広げる倍率
	public float extendRatioForMeshVertexCount = 1.2f;
	
	// 衝突判定対象とするオブジェクトを広げる倍率
	//（どの程度遠方にあるオブジェクトを判定計算対象にするかを決める）
	public float extendRatioForFindCollisionObjects = 1.5f;
	
	// 視界グラフィックの最大と最小高度
	public float minHeight = -0.5f;
	/// <summary>
	/// Obstacle points whose local y falls outside minHeight..maxHeight are dropped before any ray
	/// is cast toward them.
	/// </summary>
	public float maxHeight = 0.5f;
	
	// １フレーム内での視界グラフィックの更新処理の数
	public int calculateFovMeshPerFrameCount = 3;
	
	// 視界範囲内にあるの候補障害物リスト
	private List<GameObject> candidateCollisionObject_ = new List<GameObject>();
	
	// 候補障害物の全頂点リスト
	private List<Vector3> collisionPositionList_ = new List<Vector3>();
	
	// 候補障害物の内、有効な頂点の候補リスト
	private List<Vector3> candidatePositionList_	= new List<Vector3>();
	
	
	
	// 候補障害物の内、視界範囲角度が重複しているか判定する保管用構造体
	private List<ColInfo> colInfo = new List<ColInfo>();
	
	// 候補障害物の内、有効な頂点に対して削除する候補リスト
	private List<Vector3> deletePosList_	= new List<Vector3>();
	
	Transform cTransform;
	
	/// <summary>
	/// Signed angle span, in degrees from local forward with left negative, covered by one
	/// obstacle's visible silhouette; MakeDetailLevelLine skips step rays strictly inside any span.
	/// </summary>
	private struct ColInfo {
		public float minAngle;
		public float maxAngle;
		
		public ColInfo(float min, float max) {
			// （-）１８０度と（＋）１８０度の間に境界値があるとき、データが反転しているとき、
			// 計算がうまくできなくなるため、値が反転しているとき入れ替える。
			if(min > max) {
				// Example: ColInfo(30, -10) stores minAngle -10 and maxAngle 30.
				float tmp = max;
				max = min;
				min = tmp;
			}
			minAngle = min;
			maxAngle = max;
		}
	}
	
	/// <summary>
	/// Follows whether Unity reports this renderer as visible to any camera, through
	/// OnBecameVisible and OnBecameInvisible.
	/// </summary>
	public bool IsVisible
    {
        get;
        set;
    }
	
	// Use this for initialization
	void Awake ()
	{
		useGUILayout	= false;	// 無駄なレイアウトパスが走る設定を殺しておく
		cTransform = transform;
		
		// Taken from the inspector value before EachValueCheckBeforeStart clamps angle in Start,
		// so an angle of 450 leaves cAngle at 225.
		cAngle = angle*.5f;
		
		meshFilter = GetComponent<MeshFilter>();
		meshRenderer = GetComponent<MeshRenderer>();
		// MeshFilter.mesh gives this object its own mesh instance, so clearing and rewriting it
		// leaves any shared mesh asset untouched.
		mesh = meshFilter.mesh;
		mesh.Clear();
	}
	
	/// <summary>
	/// Order matters: inputs are clamped before any ray uses angle or radius, buffers exist before
	/// SetVertexPosition writes into them, and UpdateMesh pushes the filled buffers last. The
	/// outline is computed once here.
	/// </summary>
	void Start()
	{		
		EachValueCheckBeforeStart();
		meshRenderer.renderer.sharedMaterial = material;
		CreateMeshInfo();
		
		mesh.vertices = vertices;
		
		UpdateFieldOfViewPolygonProcess();
		SetVertexPosition();
		UpdateMesh();
	}
	
	/// <summary>
	/// Clamps a negative angle or radius to 0, wraps an angle above 360 (450 becomes 90, while
	/// exactly 360 stays 360), and clamps a negative detail level to 0.
	/// </summary>
	private void EachValueCheckBeforeStart() {
		if(angle < 0) {
			angle = 0f;
		}
		else if(angle > 360f) {
			angle %= 360f;
		}
		
		if(radius < 0) {
			radius = 0f;
		}
		if(fieldOfViewDetailLevel < 0) {
			fieldOfViewDetailLevel = 0;
		}
	}
	
	
	// 視界ポリゴンのアップデート処理
	private void UpdateFieldOfViewPolygonProcess()
	{
		// Each pass rebuilds the outline, the obstacle spans and the obstacle list from empty.
		colInfo.Clear();
		fieldOfViewVertex.Clear();
		candidateCollisionObject_.Clear();
		
		// 障害物候補オブジェクトからの情報取得処理
		if(candidateCollisionObject_.Count != 0 && !forMobile) {
			foreach(GameObject collisionObject in candidateCollisionObject_)
			{
				
				// 当たり判定候補のオブジェクトが動的オブジェクトか判定
				if(collisionObject.tag == "DynamicCollisionObject") {	// 動的オブジェクトなら、ワールド座標化
					Vector3 pos = collisionObject.transform.position;
					for(int i = 0; i < collisionPositionList_.Count; i++) {
						collisionPositionList_[i] += pos;
					}
				}
				
				// 有効な頂点候補リスト作成
				candidatePositionList_.Clear();
				
				// The first pass keeps the points where a ray from the eye actually reaches this
				// object's collider inside the sector; the second drops those hidden behind a
				// nearer hit on another obstacle.
				MakeCandidatePositionByFaceWithEye(ref collisionPositionList_, ref candidatePositionList_, collisionObject);

				MakeValidVertexListByFaceWithEye(ref candidateCollisionObject_, ref candidatePositionList_, collisionObject);
				
				
				// 有効な頂点候補リストがないなら、スキップ処理
				if(candidatePositionList_.Count == 0) {
					continue;
				}
				// 有効な頂点候補リストが存在するなら、処理続行
				candidatePositionList_.Sort(new FieldOfViewHelper.Vector3Sorter(cTransform.position, cTransform.forward, angle, cTransform.up));
				
				// After sorting by angle from the left edge, the first and last points are this
				// obstacle's leftmost and rightmost visible points, and only these two enter the
				// outline.
				fieldOfViewVertex.Add(candidatePositionList_[0]);
				fieldOfViewVertex.Add(candidatePositionList_[candidatePositionList_.Count-1]);
				
				// 候補リストの中で、最小と最大のものを取得し、障害物の認識のために保管
				Vector3 toMinPos = candidatePositionList_[0];
				// The extremes are flattened in local space and turned into signed angles from
				// local forward (left negative, via ContAngle180), so they compare directly with
				// the signed step angles in MakeDetailLevelLine.
				toMinPos = cTransform.InverseTransformPoint(toMinPos);
				toMinPos.y = 0f;
								
				Vector3 toMaxPos = candidatePositionList_[candidatePositionList_.Count-1];
				toMaxPos = cTransform.InverseTransformPoint(toMaxPos);
				toMaxPos.y = 0f;
				colInfo.Add(new ColInfo(FieldOfViewHelper.ContAngle180(new Vector3(0f, 0f, 1f), toMinPos, Vector3.up),FieldOfViewHelper.ContAngle180(new Vector3(0f, 0f, 1f), toMaxPos, Vector3.up)));
			}
		}
		// Step rays must run after colInfo is filled so that they can skip obstacle spans.
		DetailLevelForPolygonProcess(ref candidateCollisionObject_);
		
		// Sorting from the left edge rightward puts every point in fan order; with angle 90, a
		// point straight ahead sorts at 45 and one on the right edge at 90.
		fieldOfViewVertex.Sort(new FieldOfViewHelper.Vector3Sorter(cTransform.position, cTransform.forward, angle, cTransform.up));
		
		// The left edge point goes to the front and the right edge point to the back, so together
		// they bound the sorted points.
		AddFOVSidePosition(ref candidateCollisionObject_, ref fieldOfViewVertex, -angle*0.5f, 0);
		AddFOVSidePosition(ref candidateCollisionObject_, ref fieldOfViewVertex, angle*0.5f, fieldOfViewVertex.Count);
		
		// The eye position is both the first and the last outline point; vertex 0 becomes the fan
		// apex, and the closing copy makes the last fan triangle (0, n-2, n-1) zero-area.
		fieldOfViewVertex.Insert(0, cTransform.position);
		
		fieldOfViewVertex.Insert(fieldOfViewVertex.Count, cTransform.position);
	}
	
	private void GetPositionListByGameobject(GameObject collisionObject)
	{
		
	}
	
	// 視界から可能性のある点を列挙する。
	private void MakeCandidatePositionByFaceWithEye(ref List<Vector3> collisionPositionList, ref List<Vector3> candidatePositionList, GameObject collisionObject)
	{
		// For each obstacle point: move it into local space, drop it if it lies outside the height
		// band, project it onto the eye's horizontal plane, then cast a ray toward it from the eye
		// against this object's collider only, within radius.
		Vector3 pos = new Vector3();
		RaycastHit child_Hit_Info;
		Ray child_Ray;
		child_Ray = new Ray();
		child_Ray.origin = cTransform.position;
		
		foreach( Vector3 colPos in collisionPositionList) {
			pos = colPos;
			pos = cTransform.InverseTransformPoint(pos);
			
			if(pos.y < minHeight || pos.y > maxHeight) {
				continue;
			}
			
			pos.y = 0;
			pos = cTransform.TransformPoint(pos);
			
			child_Ray.direction = pos - child_Ray.origin;
			
			// The hit point is kept rather than the original vertex, so a vertex behind another
			// face of the same collider yields the nearer surface point instead; hits outside the
			// sector are dropped.
			if(collisionObject.collider.Raycast(child_Ray, out child_Hit_Info, radius)) {
				if(IsInSector(child_Hit_Info.point, radius, angle)) {
					candidatePositionList.Add(child_Hit_Info.point);	// リストに追加する
				}				
			}			
		}
	}
	
	/// <summary>
	/// Drops each candidate for which another listed obstacle is hit closer to the eye along the
	/// same ray, meaning the point is hidden. Removals go through deletePosList_ because changing
	/// candidatePositionList inside its own foreach would throw.
	/// </summary>
	private void MakeValidVertexListByFaceWithEye(ref List<GameObject> candidateCollisionObject, ref List<Vector3> candidatePositionList, GameObject collisionObject)
	{
		deletePosList_.Clear();
		
		Ray child_Ray;
		child_Ray = new Ray();
		child_Ray.origin = cTransform.position;
		RaycastHit other_Hit_Info;
		foreach( Vector3 pos in candidatePositionList) {
			child_Ray.direction = pos - child_Ray.origin;
			
			foreach( GameObject obj in candidateCollisionObject) {
				if(collisionObject != obj && obj.collider.Raycast(child_Ray, out other_Hit_Info, radius ))
				{
					float otherSqrMag = ( other_Hit_Info.point - cTransform.position ).sqrMagnitude; 
					float childSqrMag = ( pos - cTransform.position ).sqrMagnitude;
					
					// Squared distances avoid square roots; the collisionObject check keeps a
					// point from being hidden by its own object.
					if (otherSqrMag < childSqrMag ) {
						deletePosList_.Add(pos);
					}					
				}				
			}
		}
		foreach( Vector3 delPos in deletePosList_) {
			candidatePositionList.Remove(delPos);
		}		
	}
	
	// 詳細ポインタの打ち出し処理
	private void DetailLevelForPolygonProcess(ref List<GameObject> candidateCollisionObject)
	{
		// Starts along local forward; MakeDetailLevelLine rotates this ray for each step.
		Ray ray = new Ray(cTransform.position, cTransform.forward);

		
		// レイを詳細レベル倍伸ばして、詳細レベル分の頂点を取得する
		MakeDetailLevelLine(ref candidateCollisionObject, ray, 0);
		
		// 視界の終端の詳細を取る
		float halfCOVAngle = -angle * 0.5f;
		// Example: angle 90 and detail 5 give halfCOVAngle -45 and detailAngle -7.5, so steps fall
		// at -7.5 to -37.5 on the left and 7.5 to 37.5 on the right, stopping short of the ±45
		// edges that AddFOVSidePosition covers.
		float detailAngle = halfCOVAngle / (fieldOfViewDetailLevel+1);
		MakeDetailLevelLine(ref candidateCollisionObject, ray, detailAngle);
		MakeDetailLevelLine(ref candidateCollisionObject, ray, -detailAngle);
	}
	
	
	/// <summary>
	/// With detailAngle 0, adds the single center point; otherwise adds one point per detail level
	/// at multiples of detailAngle, each the nearest obstacle hit in that direction or else the
	/// point at radius.
	/// </summary>
	private void MakeDetailLevelLine(ref List<GameObject> candidateCollisionObject, Ray ray, float detailAngle) {
		Vector3 detailRayHitPos = new Vector3();
		
		// レイの倍率分だけ近くに障害物がある場合の候補ポジション配置
		if(detailAngle == 0) {
			detailRayHitPos = ray.origin + ray.direction.normalized * (radius);
			GetCloseHitPositionInCollisionObject(ref candidateCollisionObject, ref detailRayHitPos, ray);
			fieldOfViewVertex.Add(detailRayHitPos);
			return;
		}
		
		bool isDuplicationCOVInBlockAngle = false;
		
		for(int i = 0; i < fieldOfViewDetailLevel; i++)
		{			
			float deltaAngle = detailAngle * (i+1);
			for(int j = 0; j < colInfo.Count; j++) {
				// The bounds are strict: a step exactly on a span's min or max angle is still
				// cast.
				if(deltaAngle > colInfo[j].minAngle && deltaAngle < colInfo[j].maxAngle) {
					isDuplicationCOVInBlockAngle = true;
					break;
				}				
			}
			
			// The flag is cleared before continuing so that the next step is tested afresh.
			if(isDuplicationCOVInBlockAngle)
			{
				isDuplicationCOVInBlockAngle = false;
				continue;
			}
			
			// Rotating about local up by a negative angle turns toward the left, matching the
			// left-negative angles stored in colInfo.
			Quaternion Q = Quaternion.AngleAxis(detailAngle * (i+1), cTransform.up);
			ray.direction = Q * cTransform.forward;
			
			// レイの倍率分だけ近くに障害物がある場合の候補ポジション配置
			detailRayHitPos = ray.origin + ray.direction.normalized * (radius);
			GetCloseHitPositionInCollisionObject(ref candidateCollisionObject, ref detailRayHitPos, ray);
			fieldOfViewVertex.Add(detailRayHitPos);
		}

	}
	
	// メッシュを作る上で必要な配列の作成処理(必要なときに呼ばれる)
	private void CreateMeshInfo()
	{
		// Reallocates every buffer at baseMeshVertexCount and discards earlier contents; a fan
		// over n vertices needs n-2 triangles, hence (n-2)*3 indices.
		vertices = new Vector3[baseMeshVertexCount];
		uvs = new Vector2[baseMeshVertexCount];
		colors = new Color[baseMeshVertexCount];
		triIndices = new int[(baseMeshVertexCount - 2)*3];
		// The apex gets UV (0,0) and every other vertex (1,1), so texture coordinates change only
		// from center to rim.
		uvs[0] = new Vector2(0, 0);
		for(int i=1;i<uvs.Length;i++)
			uvs[i] = new Vector2(1, 1);


		for(int i=0;i<colors.Length;i++)
			colors[i] = Color.white;
	}
	
	// mesh情報を更新する処理
	private void UpdateMesh()
	{
		// Vertices are assigned before triangles because Unity rejects triangle indices beyond the
		// current vertex count; bounds and normals are then recomputed from the new data.
		mesh.vertices = vertices; 
		mesh.uv = uvs;
		mesh.colors = colors;
		mesh.triangles = triIndices;
		
		mesh.RecalculateBounds () ; // update extents!
		mesh.RecalculateNormals () ; // update the normals!
	}
	
	private void SetVertexPosition()
	{
		// Fewer than three points cannot form a triangle, so the buffers are left as they are.
		if(fieldOfViewVertex.Count < 3) { 
			return;
		}
		
		
		// Example: 25 outline points against a buffer of 20 grow it to (int)(25*1.2) = 30 and
		// reallocate every buffer.
		if(baseMeshVertexCount < fieldOfViewVertex.Count) {
			baseMeshVertexCount = (int)(fieldOfViewVertex.Count * extendRatioForMeshVertexCount);
			CreateMeshInfo();
		}

		for(int i=0; i<fieldOfViewVertex.Count; i++)
		{
			// The outline and the vertex buffer both receive local coordinates; the outline keeps
			// them for IsPositionInFieldOfView, while only the mesh copy is flattened to y 0.
			fieldOfViewVertex[i] = vertices[i] = cTransform.InverseTransformPoint(fieldOfViewVertex[i]);		
			vertices[i].y = 0;
		}
		
		// Triangle fan from apex 0: triangle k uses vertices 0, k+1 and k+2.
		int tri_i = 1;
		int endPoint = (fieldOfViewVertex.Count-2)*3;
		for(int i=0;i<endPoint;i+=3)
		{
			triIndices[i] = 0;
			triIndices[i+1] = tri_i;
			triIndices[i+2] = tri_i + 1;
			
			tri_i++;
		}
		
		// Index slots past the real fan are zeroed into degenerate triangles. Example: 15 points
		// in a buffer of 20 fill indices 0..38 and zero 39..53.
		for(int i=endPoint;i<(baseMeshVertexCount-2)*3;i+=3)
		{
			triIndices[i] = triIndices[i+1] = triIndices[i+2] = 0;
		}
			
	}
	
	/// <summary>
	/// Casts one ray at halfAngle from local forward (negative is the left edge) and inserts its
	/// end point, the nearest obstacle hit or the point at radius, at insertListPos.
	/// </summary>
	private void AddFOVSidePosition(ref List<GameObject> collisionObjectList, ref List<Vector3> candidatePositionList, float halfAngle, int insertListPos)
	{
		Quaternion Q = Quaternion.AngleAxis(halfAngle, cTransform.up);
		Vector3 vec = Q * cTransform.forward;
		Ray ray = new Ray(cTransform.position, vec);
		
		Vector3 candidatePos = new Vector3();
		
		GetCloseHitPositionInCollisionObject(ref collisionObjectList, ref candidatePos, ray);
		
		candidatePositionList.Insert(insertListPos, candidatePos);
	}
	
	// 全コリジョンオブジェクトでレイキャストを行い近いヒットポイントを返す
	private bool GetCloseHitPositionInCollisionObject(ref List<GameObject> collisionObjectList, ref Vector3 candidatePos, Ray ray)
	{
		// Keeps the hit closest to the eye among all listed colliders, with radius squared as the
		// starting bound; with no hit at all, candidatePos becomes the point at radius along the
		// ray. The return value tells whether any collider was hit.
		bool isCollisionMark = false;
		float candidatePosSqrMag = radius * radius;
		float sqrMag = candidatePosSqrMag;
		Vector3 hitPos;
		RaycastHit hit;
		
		foreach( GameObject collisionObject in collisionObjectList) {
			
			if( collisionObject.collider.Raycast(ray, out hit, radius ) ) {	// その方向に対して、Raycastを伸ばす
				isCollisionMark = true;	// なんらかのオブジェクトに衝突した。。。
				
				hitPos = hit.point;	// 衝突したオブジェクトの衝突点を取得
				sqrMag = (hit.point - cTransform.position).sqrMagnitude;
				if(sqrMag < candidatePosSqrMag) {
					candidatePosSqrMag = sqrMag;
					candidatePos = hitPos;
				}
			}
		}
		
		// 何も障害物に当たらない
		if(!isCollisionMark) {
			candidatePos = cTransform.position + ray.direction * radius;
		}
		return isCollisionMark;
	}
	
	/// <summary>
	/// Returns true when any listed collider is hit on the line from the eye toward position at a
	/// point nearer than position, meaning position is hidden within radius; an empty array gives
	/// false.
	/// </summary>
	bool IsRayCollisionByObject(ref GameObject[] objectList, Vector3 position)
	{
		Ray ray = new Ray(cTransform.position, position - cTransform.position);
		
		if(objectList.Length > 0) {
			RaycastHit hit;
			foreach(GameObject obj in objectList) {
				if(obj.collider.Raycast(ray, out hit, radius)) {
					if((hit.point - cTransform.position).sqrMagnitude < (position - cTransform.position).sqrMagnitude) {
						return true;
					}
				}
			}
		}
		return false;
	}
	
	
	
	/// <summary>
	/// Even-odd crossing test in the x-z plane, ignoring y: counts the edges crossed by a ray from
	/// pos toward +x, and an odd count means inside. Example: a square from (0,0) to (2,2) with pos
	/// (1,1) gives one crossing, so true.
	/// </summary>
	private bool IsInPolygon(Vector3 pos, List<Vector3> vList)
	{
    	int iCross = 0;
		int count = vList.Count;
	
		// 多角形の頂点数が胃三角形以下なら終了
		if(count < 3) {
			return false;
		}
	
		// The first vertex is appended for now to close the polygon and removed again before
		// returning, so vList ends with its original contents.
		vList.Add(vList[0]);
		for(int i=0; i<count; i++) {
			// The half-open z test counts a vertex shared by two edges only once, and it ensures
			// the two z values differ, so the division below never divides by zero.
			if((vList[i].z <= pos.z && pos.z < vList[i+1].z) || (vList[i].z > pos.z && vList[i+1].z <= pos.z)) {
				float vt = (pos.z - vList[i].z) / (vList[i+1].z - vList[i].z);
				if(pos.x < vList[i].x + (vt * (vList[i+1].x - vList[i].x))) {
					iCross++;
				}
			}
		}
		vList.RemoveAt(count);
		return (iCross & 1) == 1;
	}
	
	/// <summary>
	/// Works in local space: rejects points farther than radius_ (height included), then flattens
	/// the point and compares twice its angle from forward with angle_. Example: angle_ 90 accepts
	/// a point 40 degrees off (80 &lt; 90) but not one exactly 45 degrees off.
	/// </summary>
	public bool IsInSector(Vector3 position, float radius_, float angle_)
	{
		position = cTransform.InverseTransformPoint(position);
		
		if(position.sqrMagnitude > radius_ * radius_) {
			return false;
		}
		
		position.y = 0f;
		Vector3 inverseTransformPos = position;
		float dotAngle = Vector3.Angle(inverseTransformPos, new Vector3(0f, 0f, 1f)) * 2;
		if(dotAngle < angle_) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Meaningful once Start has run, because SetVertexPosition stores the outline in local space;
	/// the point is converted to match.
	/// </summary>
	public bool IsPositionInFieldOfView( Vector3 position)
	{
		// 対象のオブジェクトを持ってくるポイントをローカル座標へ変換
		Vector3 vector3A = cTransform.InverseTransformPoint(position);
		
		// その상대적 위치이 視界のポリゴン内にあるかどうかを返す。
		return IsInPolygon(vector3A, fieldOfViewVertex);
	}

	/// <summary>
	/// These parameters hide the fields of the same names; the point's local y must lie within them
	/// before the polygon test, which repeats the local conversion.
	/// </summary>
	public bool IsPositionInFieldOfView( Vector3 position, float minHeight, float maxHeight)
	{
		// 対象のオブジェクトを持ってくるポイントをローカル座標へ変換
		Vector3 vector3A = cTransform.InverseTransformPoint(position);
		
		// 높이 검사
		if(vector3A.y < minHeight ) {
			return false;
		}
		if(vector3A.y > maxHeight ) {
			return false;
		}
		
		// その상대적 위치이 視界のポリゴン内にあるかどうかを返す。
		return IsPositionInFieldOfView( position );
	}
	
	/// <summary>
	/// Renderer.material gives this renderer its own material instance, so the texture change does
	/// not reach the shared material assigned in Start.
	/// </summary>
	public void SetTexture(Texture texture_)
	{
		renderer.material.mainTexture = texture_;
	}
	
	void OnBecameVisible() {
        IsVisible = true;
    }
    
    void OnBecameInvisible() {
        IsVisible = false;
    }
	
	/// <summary>
	/// Only hides or shows the renderer; the component and its outline keep working.
	/// </summary>
	public void SetActive(bool state) {
		meshRenderer.enabled = state;
	}

}
