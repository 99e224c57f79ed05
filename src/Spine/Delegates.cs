/*
 * Declares callback signatures, table view data source and delegate interfaces, and small enums
 * shared by the game and its Spine code; none of it holds state or logic.
 */
using UnityEngine;
using System.Collections.Generic;

public delegate void OnLoadFinish( UIWebImage webSprite, string url, string error );
public delegate void OnPlatformAppInvite( string result );
public delegate void OnPlatformShare( string result );
public delegate void OnPlatformGameRequest( string result );
public delegate void OnPlatformPromotionCode( string code);
public delegate void OnInvite( InviteFB invite );
public delegate void OnPlatformGraphRequest( string result );
public delegate void OnCellButton( MailBoxCell cell );
public delegate void OnTimesChanged( int to );
public delegate void OnNextTimeStampChanged( double to );
public delegate void OnPlatformFriends( string friends );
public delegate void OnNetworkResponse( WWW www, string requestId );
public delegate void OnPlatformLogin( string token );
public delegate void OnDialogDismiss( UIDialog dialog, string button );
public delegate void OnTimeOut(SaTimer timer);
/// <summary>
/// Gives the cell count as an unsigned value, so it cannot be negative, while cells are requested
/// by a signed int index.
/// </summary>
public interface UITableViewDataSource
{
	uint NumberOfCells(UITableView tableview);
	UITableViewCell CellForIndex(UITableView tableview, int index);
}

public interface UITableViewDelegate
{
	void OnScrollChanged(Vector2 pos);
	float HeightForIndex(UITableView tableview, int index);
}
public delegate void UpdateBonesDelegate(SkeletonRenderer skeletonRenderer);
public enum RebornType
{
    None,
    Coin,
    Video
}
public enum ShopType
{
    Skin,
    Prop
}
public enum SingleShopType
{
    Skin,
    Prop
}

/// <summary>
/// Values start at 1, so default(RankType), which is 0, matches no named member.
/// </summary>
public enum RankType
{
	Today = 1,
    AllTime = 2
}

public enum PropType
{
    AddTime,
    Shield,
    Bomb
}

public enum PropNoteType
{
    RandomTrans,
    Bucket
}

public enum RefreshUIType
{
    Coins,
    Hearts,
    Stars
}

namespace Spine
{
	/// <summary>
	/// Backed by int, so the members take 0, 1 and 2 in declaration order.
	/// </summary>
	public enum TextureWrap : int
	{
		MirroredRepeat,
		ClampToEdge,
		Repeat
	}

	public interface TextureLoader
	{
		void Load(AtlasPage page, string path);
		void Unload(object texture);
	}

	public interface Timeline
	{
		/// <summary>
		/// Receives both the previous and the current time, plus an events list and an alpha
		/// weight, so an implementation can act on the span between the two times.
		/// </summary>
		void Apply(Skeleton skeleton, float lastTime, float time, List<Event> events, float alpha);
	}
}

namespace Spine
{
    public enum AttachmentType
    {
        region,
        boundingbox,
        mesh,
        skinnedmesh
    }
}
