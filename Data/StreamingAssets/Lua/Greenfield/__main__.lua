-- Greenfield's own script, run when the local player has loaded on the map.
print("Greenfield script: the fields are quiet today.")
