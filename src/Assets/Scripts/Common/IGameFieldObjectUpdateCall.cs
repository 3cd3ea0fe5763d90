// Called each frame by GameFieldObjectManager for its subscribers.
public interface IGameFieldObjectUpdateCall
{
	void UpdateCall();
}
