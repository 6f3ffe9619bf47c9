/*
 * Builds the play field when attached to the map object. It reads the LeftBottom and RightTop
 * marker positions into static bounds, hides the markers, has the camera configure itself, and
 * builds four edge blocks just outside the bounds. It then tiles the ground background upward and
 * moves the player's tank to the TankPoint marker before destroying that marker. CreateLine lays
 * copies of a line sprite 2.5 units apart across the bounds.
 */
using UnityEngine;

public class GameMap : MonoBehaviour {
	[HideInInspector] public static Vector3 mLeftBottomPoint;
	[HideInInspector] public static Vector3 mRightTopPoint;
	
	GameObject mLine=null;
	float mLineWidth=0;
	GameObject mLineParent=null;
	void Awake()
	{
		// The static bounds are read first because CreateEdge and CreateGroundBk position objects
		// from them.
		mLeftBottomPoint=transform.Find("LeftBottom").gameObject.transform.position;
		mRightTopPoint=transform.Find("RightTop").gameObject.transform.position;
		
		transform.Find("LeftBottom").gameObject.SetActive(false);
		transform.Find("RightTop").gameObject.SetActive(false);
		
		GameObject.FindGameObjectWithTag("MainCamera").gameObject.GetComponent<MyCamera>().SetCamera();
		
		CreateEdge();
		
		CreateGroundBk();
		
		GameLayer.GetInstance().mTank.transform.position=transform.Find("TankPoint").gameObject.transform.position;
		Destroy(transform.Find("TankPoint").gameObject);
	}
	
	//创建景物地图背景
	void CreateGroundBk()
	{
		GameObject tObj1=Instantiate(GameRes.GetInstance().mGroundBkObject);
		float tWidth=tObj1.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
		// Scales the background so that one tile spans the map width; the vertical step also uses
		// this scaled width. Example: sprite width 4 and map width 12 give scale 3 and tile size
		// 12. The first centre is at bottom + 6, and while the top bound lies above bottom + 12,
		// the next centre goes at bottom + 18, and so on.
		float tScale=MyCamera.mMapWidth/tWidth;
		float tTileSize=tWidth*tScale;
		float tpx=mLeftBottomPoint.x+tTileSize*0.5f;
		float tpy=mLeftBottomPoint.y+tTileSize*0.5f;
		tObj1.transform.position=new Vector3(tpx,tpy,0);
		tObj1.transform.localScale=new Vector3(tScale,tScale,tScale);
		float tempy=tpy+tTileSize*0.5f;
		while(tempy<mRightTopPoint.y)
		{
			tempy+=tTileSize*0.5f;
			GameObject tObj2=Instantiate(GameRes.GetInstance().mGroundBkObject);
			tObj2.transform.position=new Vector3(tpx,tempy,0);
			tObj2.transform.localScale=new Vector3(tScale,tScale,tScale);
			tempy+=tTileSize*0.5f;
			Debug.Log("Create Bk....");
		}
	}

	void CreateLine()
	{
		mLineParent=new GameObject();
		mLineParent.name="Lines";
		mLineParent.transform.position=new Vector3(0,0,0);
		
		mLine=transform.Find("Line").gameObject;
		mLineWidth=mLine.GetComponent<SpriteRenderer>().bounds.size.x;
		// The template line is parked far below the map, and the grid is copied from it.
		mLine.transform.position=new Vector3(0,-1000,0);
		
		float tLWidth=mRightTopPoint.x-mLeftBottomPoint.x;
		float tLHeight=mRightTopPoint.y-mLeftBottomPoint.y;
		
		float tpx=mLeftBottomPoint.x+tLWidth*0.5f;
		float tpy=mLeftBottomPoint.y+tLHeight*0.5f;
		
		float tGap=2.5f;
		// Horizontal lines run every 2.5 units from the bottom to the top bound; the vertical ones
		// across x reuse the map width as their length and are rotated 90 degrees.
		for(float temp=mLeftBottomPoint.y;temp<=mRightTopPoint.y;temp+=tGap)
		{
			InitOneLine(new Vector3(tpx,temp,0),tLWidth,false);
		}
		
		for(float temp=mLeftBottomPoint.x;temp<=mRightTopPoint.x;temp+=tGap)
		{
			InitOneLine(new Vector3(temp,tpy,0),tLWidth,true);
		}
	}
	
	void InitOneLine(Vector3 pVec,float width,bool pIsRotate)
	{
		// The x scale stretches the line sprite to the requested length; the y and z scales are
		// fixed.
		float tpx=width/mLineWidth;
		GameObject tObj=Instantiate(mLine,pVec,Quaternion.identity);
		tObj.transform.SetParent(mLineParent.transform);
		tObj.transform.localScale=new Vector3(tpx,2,5);
		if(pIsRotate)
		{
			tObj.transform.localEulerAngles=new Vector3(0,0,90);
		}
	}
	
	
	//创建边缘
	
	void CreateEdge()
	{
		// Edges are 5 units thick and sit just outside the bounds. Bottom and top span the map
		// width; left and right span 1.5 times the map height and are centred on the map's
		// vertical middle.
		float tGroundLen=5;   //默认厚度!
		
		//下边缘
		float tCx=mLeftBottomPoint.x+MyCamera.mMapWidth*0.5f;
		float tCy=mLeftBottomPoint.y-tGroundLen*0.5f;
		InitGroundEdge(new Vector3(tCx,tCy,0),MyCamera.mMapWidth,tGroundLen);
		//上边缘
		tCy=mRightTopPoint.y+tGroundLen*0.5f;
		InitGroundEdge(new Vector3(tCx,tCy,0),MyCamera.mMapWidth,tGroundLen);
		
		//左边缘
		tCx=mLeftBottomPoint.x-tGroundLen*0.5f;
		tCy=mLeftBottomPoint.y+MyCamera.mMapHeight*0.5f;
		InitGroundEdge(new Vector3(tCx,tCy,0),tGroundLen,MyCamera.mMapHeight*1.5f);
		//右边缘
		tCx=mRightTopPoint.x+tGroundLen*0.5f;
		InitGroundEdge(new Vector3(tCx,tCy,0),tGroundLen,MyCamera.mMapHeight*1.5f);
	}
	
	void InitGroundEdge(Vector3 pVec,float w,float h)
	{
		GameObject tObj=Instantiate(Resources.Load("Prefabs/Tank/GroundEdge")) as GameObject;
		float width=tObj.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
		float height=tObj.GetComponent<SpriteRenderer>().sprite.bounds.size.y;
		// Scales the edge sprite so that its bounds match w × h; e.g. a 1×1 sprite with w 12 and h
		// 5 gets scale (12, 5, 1).
		float sx=w/width;
		float sy=h/height;
		tObj.transform.position=pVec;
		tObj.transform.localScale=new Vector3(sx,sy,1);
	}
}
