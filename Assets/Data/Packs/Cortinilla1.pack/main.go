# Transition: the camera's script ends it when "Take 001" stops
.=Cortinilla1: Animation(Take 001:3:once)
Camera: Max2Camera
Camera.Target @ 0 0 5
