/*
 * Player move state. It sets the move vector from the stick direction and the current move speed,
 * and switches the character's facing animation.
 */
using UnityEngine;

public class PlayerMoveState
{
    private PlayerControl m_aPlayer;

    public PlayerMoveState(PlayerControl aPlayer)
    {
        m_aPlayer = aPlayer;
    }

    public void Tick(float fTime)
    {
        m_aPlayer.MoveVector = m_aPlayer.inputVector * m_aPlayer.m_aPlayerData.CurMoveSpeed;
        SetDirection();
    }

    // 停止移动，播放站立动画
    public void Stand()
    {
        m_aPlayer.MoveVector = Vector2.zero;
        SetDirection();
    }

    private void SetDirection()
    {
        m_aPlayer.aCharacterRenderer.SetDirection(m_aPlayer.MoveVector);
    }
}
